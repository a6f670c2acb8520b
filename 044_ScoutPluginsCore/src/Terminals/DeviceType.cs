/*
 * Gives each terminal model name a fixed byte code; the codes have gaps, so casting an arbitrary
 * byte can produce an unnamed value.
 */
using System;

namespace Scout.Plugins.Core.Terminals
{
    public enum DeviceType : Byte
    {
        MT700Lite = 22,
        MT700Std = 23,
        MT700StdOpen = 24,
        MT700ObdDongle = 38,
        MT700Ent = 41,
        MT700Std365 = 43,
        MT700EntOpen = 44,
        MT700Ext = 48,
        MT700Fort = 53,
        MT700FortOpen = 56,
        /// <summary>
        /// These codes are lower than earlier entries, so declaration order does not follow numeric
        /// order.
        /// </summary>
        MT700Pro = 27,
        MT700Pro285 = 25,
        MT700ProOpen = 33,

        MT600LiteGP = 5,
        MT600StdGP = 7,
        MT600ProGP = 6,

        MT600ProGL = 15,
        MT600LiteGL = 14,
        MT600StdGL = 16,
        MT600ProOpen = 19,
        MT600Pro285 = 20,
        MT600ProWiFI = 21
    }
}
