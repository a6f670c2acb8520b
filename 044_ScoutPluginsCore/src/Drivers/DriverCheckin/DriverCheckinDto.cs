/*
 * Carries one driver check-in: optional terminal, token, driver and unit ids plus a timestamp. All
 * values are set only through the constructors, except Id, which has a public setter.
 */
using System;

namespace Scout.Plugins.Core.Drivers.DriverCheckin
{
    public class DriverCheckinDto
    {
        public long Id { get; set; }

        public DriverCheckinDto(long id, int? terminalId, int? tokenId, int? driverId, int? unitId, DateTime timestampUtc)
        {
            Id = id;
            TerminalId = terminalId;
            TokenId = tokenId;
            DriverId = driverId;
            UnitId = unitId;
            TimestampUtc = timestampUtc;
        }

        /// <summary>
        /// Id is left at its default of zero.
        /// </summary>
        public DriverCheckinDto(int? terminalId, int? tokenId, int? driverId, int? unitId, DateTime timestampUtc)
        {
            TerminalId = terminalId;
            TokenId = tokenId;
            DriverId = driverId;
            UnitId = unitId;
            TimestampUtc = timestampUtc;
        }

        /// <summary>
        /// Only the driver id and timestamp are set; the terminal, token and unit ids stay null and
        /// Id stays zero.
        /// </summary>
        public DriverCheckinDto(int? driverId, DateTime timestampUtc)
        {
            DriverId = driverId;
            TimestampUtc = timestampUtc;
        }

        public int? TerminalId { get; private set; }

        public int? TokenId { get; private set; }

        public int? DriverId { get; private set; }

        public int? UnitId { get; private set; }

        public DateTime TimestampUtc { get; private set; }
    }
}
