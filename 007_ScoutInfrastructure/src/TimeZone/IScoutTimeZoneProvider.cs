/*
 * Lists available time zones, looks one up by Olson id, and reports the current one.
 */
using System.Collections.Generic;

namespace Scout.Infrastructure.TimeZone
{
    public interface IScoutTimeZoneProvider
    {
        IReadOnlyList<ScoutTimeZoneInfo> GetTimeZones();
        ScoutTimeZoneInfo GetTimeZoneByOlsonId(string olsonId);
        ScoutTimeZoneInfo GetCurrentTimeZone();
    }
}
