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

        /// <summary>
        /// Protocol types of this client; a server that runs them must be given the same values.
        /// </summary>
        public static readonly Guid ScoutOpen2 = new Guid("{8E5AA618-AB8D-420C-A963-44FFCC0BA898}");

        public static readonly Guid EgtsSmaBrd = new Guid("{AC312C7A-CF52-47EF-82E2-09259E63F290}");
    }
}
