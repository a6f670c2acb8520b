/*
 * Check-in request naming one driver, one unit and the moment of the check-in.
 */
using System;

namespace Scout.Plugins.Core.Drivers
{
    public class DriverCheckinUnitRequest
    {
        public int DriverId { get; set; }

        public int UnitId { get; set; }

        public DateTime DateTime { get; set; }
    }
}
