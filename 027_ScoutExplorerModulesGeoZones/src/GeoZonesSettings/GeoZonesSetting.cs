using System;
using Scout.Infrastructure.Client.Settings;

namespace Scout.Explorer.Modules.GeoZones.GeoZonesSettings
{
    /// <summary>
    /// What the geofence panel keeps for the user: whether the zones are shown on the map and their
    /// opacity on the 0-100 scale the panel's slider uses.
    /// </summary>
    public class GeoZonesSetting : ISetting
    {
        public bool ShowZones { get; set; }

        public double Opacity { get; set; }

        #region ISetting Members

        public ISetting Clone()
        {
            return new GeoZonesSetting { ShowZones = ShowZones, Opacity = Opacity };
        }

        public Guid SettingId
        {
            get { return Id; }
        }

        #endregion

        public static Guid Id
        {
            // Fixed identifier under which this setting is stored.
            get { return new Guid("7D1C4E2A-5B38-4F0E-9A61-3C2E8B74D915"); }
        }
    }
}
