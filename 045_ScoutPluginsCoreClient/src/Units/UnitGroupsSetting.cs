using System;
using System.Collections.Generic;
using System.Linq;
using Scout.Infrastructure.Client.Settings;

namespace Scout.Plugins.Core.Client.Units
{
    /// <summary>
    /// Client setting holding the user's unit groups. A new setting is the default one (no groups yet);
    /// the settings reader marks loaded ones as not default.
    /// </summary>
    public class UnitGroupsSetting : ISetting
    {
        public UnitGroupsSetting()
        {
            Groups = new UnitGroupInfo[0];
            IsDefault = true;
        }

        public UnitGroupsSetting(IEnumerable<UnitGroupInfo> groups)
        {
            Groups = groups?.ToArray() ?? new UnitGroupInfo[0];
            IsDefault = false;
        }

        public UnitGroupInfo[] Groups { get; set; }

        public bool IsDefault { get; set; }

        public ISetting Clone()
        {
            return new UnitGroupsSetting
            {
                Groups = Groups?.Select(group => group?.Clone()).ToArray(),
                IsDefault = IsDefault
            };
        }

        public Guid SettingId
        {
            get { return Id; }
        }

        /// <summary>
        /// Identifier under which the setting is stored; changing it would orphan saved groups.
        /// </summary>
        public static Guid Id
        {
            get { return new Guid("8C1D5E2A-47B3-4F6E-9A21-3E7B5C9D0F14"); }
        }
    }
}
