/*
 * Immutable record for one notification journal row. The constructor sets every value once, and
 * the grid, the CSV export, the details dialog and track building only read it back. Any value may
 * be null, and the nullable unit and times decide whether a track can be built for the row.
 */
using Scout.Infrastructure.Client;
using System;

namespace Scout.Plugins.Notifications.Client.Studio.Module.Journal
{
    /// <summary>
    /// Has only get-only properties, so nothing raises change notifications after construction.
    /// </summary>
    public class NotificationJournalItemViewModel : ViewModelBase
    {
        public String Name { get; }
        public String Title { get; }
        public String Type { get; }
        public Int32? UnitId { get; }
        public DateTime? EventBegin { get; }
        public DateTime? EventEnd { get; }
        public DateTime? GenerationTimestamp { get; }
        public String Target { get; }
        public String Content { get; }
        public String Address { get; }

        public NotificationJournalItemViewModel(String name, String title, String type, Int32? unitId, DateTime? eventBegin, DateTime? eventEnd, DateTime? generationTimestamp, String target, String content, String address)
        {
            Name = name;
            Type = type;
            UnitId = unitId;
            Title = title;
            EventBegin = eventBegin;
            EventEnd = eventEnd;
            GenerationTimestamp = generationTimestamp;
            Target = target;
            Content = content;
            Address = address;
        }
    }
}
