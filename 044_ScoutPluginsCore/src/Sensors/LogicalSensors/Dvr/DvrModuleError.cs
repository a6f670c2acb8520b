/*
 * Bit flags for lost camera links, with camera N on bit N-1; losing cameras 1 and 3 gives 5.
 */
using System;

namespace Scout.Plugins.Core.Sensors.LogicalSensors.Dvr
{
    [Flags]
    public enum DvrModuleError : uint
    {
        None   = 0,
        LostCamera1Connection = 1 << 0, 
        LostCamera2Connection = 1 << 1,
        LostCamera3Connection = 1 << 2,
        LostCamera4Connection = 1 << 3
    }
}
