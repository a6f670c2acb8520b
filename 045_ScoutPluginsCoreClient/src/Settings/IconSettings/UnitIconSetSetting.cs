/*
 * Stored form of an icon set: each icon is an index, where zero or more points into the custom
 * icons and a negative value k picks built-in icon -(k+1).
 */
using System;

namespace Scout.Plugins.Core.Client.Settings.IconSettings
{
    public class UnitIconSetSetting
    {
        #region Properties

        public Guid Id { get; set; }
        public String Name { get; set; }

        public int MovingIcon { get; set; }
        public int MovingSelectedIcon { get; set; }
        public int StoppedIcon { get; set; }
        public int StoppedSelectedIcon { get; set; }

        #endregion

        #region Public methods

        public UnitIconSetSetting Clone()
        {
            return (UnitIconSetSetting)MemberwiseClone();
        }

        #endregion
    }
}
