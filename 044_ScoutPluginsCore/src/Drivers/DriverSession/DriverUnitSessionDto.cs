/*
 * Carries one driver's session on a unit. The constructor assigns all four properties, and the
 * private setters block changes from outside the class. Only End may be null.
 */
using System;

namespace Scout.Plugins.Core.Drivers.DriverSession
{
    public class DriverUnitSessionDto
    {
        public int UnitId { get; private set; }
        public int DriverId { get; private set; }
        public DateTime Begin { get; private set; }
        public DateTime? End { get; private set; }

        public DriverUnitSessionDto(int unitId, int driverId, DateTime begin, DateTime? end)
        {
            UnitId = unitId;
            DriverId = driverId;
            Begin = begin;
            End = end;
        }
    }
}
