/*
 * Bit flags for positioning sources; values combine, so GpsGlonass is Gps plus Glonass, or 3.
 */
using System;

namespace Scout.Infrastructure.Geo
{
    [Flags]
    public enum NavigationSystemType : byte
    {
        Unknown = 0,
        Gps = 1 << 0,
        Glonass = 1 << 1,
        GpsGlonass = Gps | Glonass,
        Galileo = 1 << 2,
        Lbs = 1 << 3,
        Inercial = 1 << 4
    }
}
