/*
 * Holds the map setting value: the chosen map's Guid and an optional Area, tied to one fixed
 * setting id.
 */
using System;
using Scout.Infrastructure.Client.Settings;
using Scout.Infrastructure.Geo;

namespace Scout.Explorer.Modules.Map.MapSettings
{
    public class MapsSetting: ISetting
    {
        public Guid SelectedMapId { get; set; }
         public Area? Area { get; set; }


        #region ISetting Members

        public ISetting Clone()
        {
            // Clone copies both values into a new instance.
            return new MapsSetting { SelectedMapId = SelectedMapId, Area = Area };
        }

        public Guid SettingId
        {
            get { return Id; }
        }

        

        #endregion

        public static Guid Id
        {
            // A new Guid is parsed on each read, but it is always the same value.
            get { return new Guid("BE9E3DE4-46E7-45BE-8DC1-7FD44E59B5E3"); }
        }
    }
}
