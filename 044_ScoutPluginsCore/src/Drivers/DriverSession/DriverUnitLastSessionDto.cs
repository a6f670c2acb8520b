/*
 * Holds one driver-to-unit session as fixed values. The constructor sets all five properties, and
 * the private setters stop code outside the class from changing them. Begin is required, while End
 * and TokenId may be null.
 */
using System;

namespace Scout.Plugins.Core.Drivers.DriverSession
{
    public class DriverUnitLastSessionDto
    {
        public int UnitId { get; private set; }
        public int DriverId { get; private set; }
        public DateTime Begin { get; private set; }
        public DateTime? End { get; private set; }
        public int? TokenId { get; private set; }

        public DriverUnitLastSessionDto(int unitId, int driverId, DateTime begin, DateTime? end, int? tokenId)
        {
            UnitId = unitId;
            DriverId = driverId;
            Begin = begin;
            End = end;
            TokenId = tokenId;
        }
    }
}
