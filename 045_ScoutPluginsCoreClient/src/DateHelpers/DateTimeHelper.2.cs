using System;
using Scout.Infrastructure;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.TimeZone;

namespace Scout.Plugins.Core.Client.DateHelpers
{
    public static class DateTimeHelper
    {
        /// <summary>
        /// Current time in the signed-in user's time zone; falls back to the machine's local time
        /// when there is no connection, user or zone id.
        /// </summary>
        public static DateTime Now
        {
            get
            {
                var olsonId = ScoutServerConnection.Instance?.GetCurrentConnection()?.GetCurrentUser()?.TimeZoneOlsonId;
                if (string.IsNullOrEmpty(olsonId))
                {
                    return DateTime.Now;
                }

                return GetDateTimeNow(olsonId);
            }
        }

        /// <summary>
        /// Any failure to resolve or convert the zone yields machine local time, so callers always
        /// get a value.
        /// </summary>
        private static DateTime GetDateTimeNow(string olsonId)
        {
            var timeZone = ScoutTimeZone.GetTimeZone(olsonId);
            if (timeZone == null)
            {
                // return the current user's local DateTime.Now if the time zone is unknown
                return DateTime.Now;
            }

            var utcDateTimeNow = DateTime.UtcNow;

            try
            {
                var dateTimeNow = timeZone.ConvertToLocal(utcDateTimeNow);
                return dateTimeNow;
            }
            catch (Exception)
            {
                // return the current user's local DateTime.Now if the time zone cannot convert from UTC
                return DateTime.Now;
            }
        }
    }
}
