/*
 * Data record for one selectable time zone; its text form puts the signed offset before the
 * description.
 */
using System;
using System.Globalization;

namespace Scout.Infrastructure.TimeZone
{
    public class ScoutTimeZoneInfo
    {
        public override string ToString()
        {
            // An offset of -3.5 hours renders as "(-03:30) " followed by Description. The sign
            // comes from Ticks and the magnitude is formatted as a time of day.
            return $"({(UtcOffset.Ticks >= 0 ? "+" : "-")}{new DateTime(Math.Abs(UtcOffset.Ticks)).ToString("HH:mm", CultureInfo.CurrentUICulture)}) {Description}";
        }

        public string OlsonId { get; set; }

        public string Name { get; set; }
        
        public string Description { get; set; }

        public TimeSpan UtcOffset { get; set; }
    }
}
