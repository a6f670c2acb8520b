/*
 * Holds one user activity record: account id, UTC timestamp, activity type and action ids, and a
 * details string.
 */
using System;

namespace Scout.Infrastructure
{
    public class UserActivityLog
    {
        public int AccountId { get; set; }

        public DateTime TimestampUtc { get; set; }

        public Guid UserActivityTypeId { get; set; }

        public Guid UserActivityActionId { get; set; }
        
        public string DetailsJson { get; set; }
    }
}
