using System;

namespace Scout.Plugins.Core.CoreTranslations
{
    /// <summary>
    /// Well-known protocol type ids. These values identify protocols across components and must not
    /// change.
    /// </summary>
    public static class ScoutTranslations
    {
        public static readonly Guid Scout3 = new Guid(0x2dae5f0a, 0xacba, 0x4642, 0x95, 0xf8, 0x4b, 0xee, 0x63, 0x62, 0x85, 0x32);

        public static readonly Guid Egts = new Guid("{C49945ED-8600-46AB-9474-F63DBE69A379}");
    }
}
