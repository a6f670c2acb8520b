/*
 * Immutable pairing of a unit view model with its firmware information. The constructor rejects a
 * null for either argument, checking the unit first, so both properties are never null once an
 * instance exists.
 */
using System;
using Scout.Plugins.Core.Client.Units;

namespace Scout.Plugins.Core.Client.Manager.Statistics
{
    public class UnitAndFirmware
    {
        private readonly UnitViewModel unit;
        private readonly IFirmwareInfo firmware;

        public UnitAndFirmware(UnitViewModel unit, IFirmwareInfo firmware)
        {
            if (unit == null)
                throw new ArgumentNullException("unit");

            if (firmware == null)
                throw new ArgumentNullException("firmware");

            this.unit = unit;
            this.firmware = firmware;
        }

        public UnitViewModel Unit
        {
            get { return unit; }
        }

        public IFirmwareInfo Firmware
        {
            get { return firmware; }
        }
    }
}
