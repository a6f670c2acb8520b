/*
 * Polls a studio notification repository on a background worker at a fixed period and hands the
 * notification list from each non-null response to the consume callback. The controller keeps the
 * latest receive time it has seen and sends it with every request, so later polls ask only for
 * notifications since then; the first request sends null. Stop closes the worker that Start
 * stored, so Start has to run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Scout.Infrastructure.Workers;
using Scout.Plugins.Core.Notifications.Api.v0.Delivery.Studio;


namespace Scout.Plugins.Notifications.Client.Studio
{
    internal sealed class StudioNotificationsController
    {
        private readonly IStudioNotificationRepository _repository;
        private readonly Action<IReadOnlyCollection<StudioNotificationItem>> _onNewNotificationsCallback;
        private readonly TimeSpan _notificationCheckPeriod;

        /// <summary>
        /// Stays null until a response holds at least one notification. After that it moves forward
        /// with each non-empty batch.
        /// </summary>
        private DateTime? _lastNotificationReceiveDateTimeUtc;
        private ScoutWorker _notificationsWorker; 

        internal StudioNotificationsController(TimeSpan checkPeriod, IStudioNotificationRepository studioNotificationRepository, Action<IReadOnlyCollection<StudioNotificationItem>> consume)
        {
            if (studioNotificationRepository == null)
            {
                throw new ArgumentNullException("studioNotificationRepository");
            }

            if (consume == null)
            {
                throw new ArgumentNullException("consume");
            }

            _notificationCheckPeriod = checkPeriod;
            _repository = studioNotificationRepository;
            _onNewNotificationsCallback = consume;
        }

        internal void Start()
        {
            _notificationsWorker = WorkerController.Instance.StartWorker(_notificationCheckPeriod, TimeSpan.FromSeconds(5), CheckNotifications);
        }

        internal void Stop()
        {
            WorkerController.Instance.CloseWorker(_notificationsWorker);
        }

        private void CheckNotifications()
        {
            // The request carries the cursor: null on the first poll, then the newest receive time
            // seen so far.
            StudioNotificationRequest req = new StudioNotificationRequest(_lastNotificationReceiveDateTimeUtc);

            StudioNotificationResponse notificationsResponse = _repository.GetNotificationsSince(req);
            // A null response leaves the cursor unchanged and skips the callback, so the next poll
            // asks again from the same point.
            if (notificationsResponse != null)
            {
                if (notificationsResponse.Notifications != null && notificationsResponse.Notifications.Count > 0)
                {
                    // Takes the newest time in the batch. For a batch received at 10:00 and 10:05,
                    // the next request asks for notifications since 10:05.
                    _lastNotificationReceiveDateTimeUtc = notificationsResponse.Notifications.Max(x=>x.ReceiveTimeUtc);
                }

                // Runs even when the list is null or empty, so the consumer has to handle both.
                _onNewNotificationsCallback(notificationsResponse.Notifications);
            }
        }

    }


    
}
