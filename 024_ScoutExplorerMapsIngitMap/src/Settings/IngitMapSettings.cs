using Scout.Explorer.Maps.IngitMap.Settings.ViewModel;
using Scout.Infrastructure.Client.Settings;
using Scout.Plugins.Map.Client.Settings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Scout.Explorer.Maps.IngitMap.Settings
{
    /// <summary>
    /// Settings of the map plugin
    /// </summary>
    public class IngitMapSettings : IMapSetting
    {
        private const string GeneralSettingsKey = "IngitSettings";

        #region Map Settings
        private string _selectedMapItemId;
        public string SelectedMapItemId { get => _selectedMapItemId; set => _selectedMapItemId = value; }

        private List<BaseMapItem> _ingitMaps;
        public List<BaseMapItem> IngitMaps
        {
            get
            {

                // The getter builds a new list on every call, so adding to or removing from the
                // returned list leaves the stored maps unchanged.
                var mapsToWork = _ingitMaps.Where(map => map.Name == "ALL" || map.Name == "All");
                var result = new List<BaseMapItem>();

                // A combined entry is prepended only when no map is named "ALL" or "All" and at
                // least one map exists; an empty list is returned as is.
                if (!mapsToWork.Any() && _ingitMaps.Count > 0)
                {
                    var atlasMapitem = new AtlasMapItem();
                    foreach (var item in _ingitMaps)
                    {
                        // Atlas items contribute no file names; every other item is cast to
                        // FileMapItem, so any other item type would throw here.
                        if (!(item is AtlasMapItem))
                        {
                            atlasMapitem.FileNames.Add(((FileMapItem)item).FileName);
                        }

                        // The generated entry is named "All", which the check above matches, so a
                        // list read back from this getter gets no second combined entry.
                        atlasMapitem.Name = "All";
                        atlasMapitem.IsAvailable = true;
                    }
                    result.Add(atlasMapitem);
                }
                // With maps A.map and B.map stored, the result is [All(A.map, B.map), A.map,
                // B.map].
                result.AddRange(_ingitMaps);
                return result;

            }
            set => _ingitMaps = value;
        }
        private BaseMapItem _selectedMapItem;
        public BaseMapItem SelectedItem { get => _selectedMapItem; set => _selectedMapItem = value; }

        public IngitMapSettings()
        {
            _ingitMaps = new List<BaseMapItem>();
            IngitMaps = new List<BaseMapItem>();

        }
        public string SettingKey => "IngitSettings";

        public Guid SettingId { get; private set; }

        /// <summary>
        /// The map interface keeps the id as a Guid; this setting stores its text, and text that
        /// is not a Guid reads as no selection.
        /// </summary>
        Guid? IMapSetting.SelectedMapItemId
        {
            get { return Guid.TryParse(SelectedMapItemId, out var id) ? id : (Guid?)null; }
            set { SelectedMapItemId = value?.ToString(); }
        }

        public ISetting Clone()
        {
            return (ISetting)MemberwiseClone();
        }
        #endregion 
        #region Serialization classes

        /// <summary>
        /// Serialization class for IngitMapSettings
        /// </summary>
        [DataContract]
        private class IngitMapSettingsModel
        {
            [DataMember]
            public List<MapItemData> IngitMaps { get; set; }

            [DataMember]
            public MapItemData SelectedItem { get; set; }
            public IngitMapSettingsModel()
            {
                IngitMaps = new List<MapItemData>();
            }
        }
        #endregion
    }
}
