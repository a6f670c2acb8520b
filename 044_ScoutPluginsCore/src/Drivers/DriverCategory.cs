/*
 * Driver categories as bit flags in one byte, one bit each, so B and C together give 0x06.
 */
using System;

namespace Scout.Plugins.Core.Drivers
{
	[Flags]
    public enum DriverCategory : byte
    {
        A = 0x01,
		B = 0x02,
		C = 0x04,
		D = 0x08,
		E = 0x10,
    }
}
