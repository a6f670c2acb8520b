/*
 * Fetches one page of journal entries from the repository registered for studio notification
 * journals and turns each entry into a journal item view model. It returns null when the
 * repository is missing, the response is null or the response carries an error. It returns an
 * empty list when the response has no entries. Each entry's binary data is deserialized into an
 * editor that gives the item fields. The trigger type is resolved to a descriptor title, and the
 * UTC timestamps are shifted by the offset in the response.
 */
using System.Collections.Generic;

using Scout.Infrastructure.Client;
using Scout.Infrastructure.Repositories;
using Scout.Plugins.Core.Notifications.Api.v0.Delivery.Studio;
using Scout.Platform.Library.Collections;

namespace Scout.Plugins.Notifications.Client.Studio.Module.Journal
{
    internal sealed class NotificationsJournalProvider
    {
        /// <summary>
        /// Runs synchronously and returns only after the repository answers. The journal calls it
        /// from a background task, once per chunk.
        /// </summary>
        public IReadOnlyList<NotificationJournalItemViewModel> RequestNotificationChunk(StudioNotificationJournalRequest request)
        {
            return ProcessRequest(request);
        }

        private IReadOnlyList<NotificationJournalItemViewModel> ProcessRequest(StudioNotificationJournalRequest request)
        {
            IStudioNotificationJournalRepository repository = RepositoryController.Instance?.GetRepository<IStudioNotificationJournalRepository>();
            // Returning null here lets callers tell a failure apart from an empty page. The
            // journal stops loading when it receives null.
            if (repository == null)
            {
                return null;
            }

            StudioNotificationJournalResponse response = repository.GetJournalEntries(request);
            if (response == null ||
                response.Error != null)
            {
                return null;
            }

            // Capacity follows the entry count, or zero when there are no entries.
            List<NotificationJournalItemViewModel> notifications =
                    new List<NotificationJournalItemViewModel>(response.Entries?.Count ?? 0);

            if (response.Entries == null)
            {
                return new ReadOnlyList<NotificationJournalItemViewModel>(notifications);
            }

            foreach (StudioNotificationJournalEntry entry in response.Entries)
            {
                if (entry == null)
                {
                    continue;
                }

                // The offset from the response is applied to every entry in this page.
                NotificationJournalItemViewModel notification = ConvertToViewModel(entry, response.LocalTimeOffset);
                if (notification != null)
                {
                    notifications.Add(notification);
                }
            }

            return new ReadOnlyList<NotificationJournalItemViewModel>(notifications);
        }

        private NotificationJournalItemViewModel ConvertToViewModel(StudioNotificationJournalEntry notification, System.TimeSpan? localTimeOffset)
        {
            // Entries without data are dropped, because no fields can be read from them.
            if (notification?.Data == null)
            {
                return null;
            }

            global::Scout.Plugins.Core.Notifications.Api.v0.Delivery.Studio.JournalEntryAdditionalDataEditor editor =
                        new global::Scout.Plugins.Core.Notifications.Api.v0.Delivery.Studio.JournalEntryAdditionalDataEditor(
                                Platform.Library.BinarySerialization.BinarySerializer.DeserializeProperties(notification.Data));

            // This placeholder stays when the entry has no trigger type or no descriptor is found
            // for it.
            string trigger = "---";

            if (editor.TriggerType != null)
            {
                global::Scout.Plugins.Core.Notifications.Triggers.NotificationTriggerDescriptor descriptor =
                            global::Scout.Plugins.Core.Notifications.Triggers.NotificationTriggerDescriptionController
                                .Instance?
                                .GetDescriptor(editor.TriggerType.Value);

                if (descriptor != null)
                {
                    trigger = descriptor.Title;
                }
            }

            // Lifted nullable addition gives null when either the timestamp or the offset is null.
            // For example, 09:00 UTC with a three-hour offset gives 12:00. An item with no
            // EventEnd does not narrow the journal's paging window and cannot get a track.
            System.DateTime? localGenerationTimestamp = (editor.GenerationTimestampUtc + localTimeOffset);
            System.DateTime? localEventBegin = (editor.EventBeginUtc + localTimeOffset);
            System.DateTime? localEventEnd = (editor.EventEndUtc + localTimeOffset);

            // The mapping is not one-to-one by name: TriggerName becomes name, Title becomes type,
            // the descriptor title becomes target, and UnitName becomes title.
            return new NotificationJournalItemViewModel(
                    name: editor.TriggerName,
                    type: editor.Title,
                    target: trigger,
                    unitId: editor.UnitId,
                    eventEnd: localEventEnd,
                    eventBegin: localEventBegin,
                    generationTimestamp: localGenerationTimestamp,
                    title: editor.UnitName,
                    content: editor.Text,
                    address: editor.Address);
        }
    }
}
