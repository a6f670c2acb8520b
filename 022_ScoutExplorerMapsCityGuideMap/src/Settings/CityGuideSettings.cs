/*
 * Keeps the City Guide map list plus one combined "All Maps" atlas entry that lists every plain
 * map's file name. Each assignment of the list rebuilds that atlas and selects it, so the atlas
 * and selection always follow the latest list.
 */
using Scout.Infrastructure.Client.Settings;
using Scout.Plugins.Map.Client.Settings;
using System;
using System.Collections.Generic;
using System.Linq;
using Scout.Explorer.Maps.CityGuideMap.Model;

namespace Scout.Explorer.Maps.CityGuideMap.Settings
{
    public class CityGuideSettings : IMapSetting
    {
        private List<CityGuideMapItem> _cityGuideMapItems;

        public Guid? SelectedMapItemId
        {
            get;
            set;
        }

        public CityGuideMapItem SelectedMap
        {
            get;
            set;
        }

        public List<CityGuideMapItem> CityGuideMapItems
        {
            get
            {
                return _cityGuideMapItems;
            }
            set
            {
                // A null list becomes an empty one. A non-null list is kept as the same instance
                // and is then changed in place, so the caller's list also gets the atlas added.
                _cityGuideMapItems = value ?? new List<CityGuideMapItem>();

                UpdateAllMapsAtlas();
            }
        }

        public CityGuideSettings()
        {
            // Assigning through the property rather than the field makes even the empty list get
            // its "All Maps" atlas.
            CityGuideMapItems = new List<CityGuideMapItem>();
        }

        private void UpdateAllMapsAtlas()
        {
            // First check if the all maps atlas already exists.
            var allMapsAtlas = CityGuideMapItems.Where(guideMapItem => guideMapItem.Name == "All Maps").ToList();

            // Only the first match is removed, so exactly one old "All Maps" entry is replaced on
            // each rebuild.
            if (allMapsAtlas.Any())
            {
                CityGuideMapItems.Remove(allMapsAtlas.FirstOrDefault());
            }

            CityGuideMapAtlasItem allMapsAtlasItem = new CityGuideMapAtlasItem("All Maps", "CityGuideControlLib.CityGuideControl.1", "Scout.Explorer.Maps.Wrapper.CityGuideControlLibControlWrapper");

            // Atlas items are skipped so atlases are never merged into one another. For example,
            // maps A.map and B.map give the atlas FileNames {A.map, B.map}, and the list becomes
            // A, B, All Maps.
            foreach (var cityGuideMapItem in CityGuideMapItems.Where(cityGuideMapItem => !(cityGuideMapItem is CityGuideMapAtlasItem)))
            {
                allMapsAtlasItem.FileNames.Add(cityGuideMapItem.FileName);
            }

            CityGuideMapItems.Add(allMapsAtlasItem);

            SelectedMap = allMapsAtlasItem;
        }

        public ISetting Clone()
        {
            // MemberwiseClone copies references, so the clone shares the same item list and
            // selected map with the original.
            return (ISetting)MemberwiseClone();
        }

        public Guid SettingId
        {
            get { return Id; }
        }

        public static Guid Id
        {
            get { return new Guid("EE1E8E35-3BB1-4eab-B6A2-F9A6D5CF8BE3"); }
        }
    }
}
