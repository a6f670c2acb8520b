using Scout.Explorer.Maps.IngitMap.Settings.ViewModel;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Scout.Explorer.Maps.IngitMap.Settings
{
    /// <summary>
    /// Serializable data class for map item data 
    /// </summary>
    [DataContract]
    public class MapItemData
    {
        /// <summary>
        /// Filename of the map. Used for file maps only
        /// </summary>
        [DataMember]
        public string FileName { get; set; }

        /// <summary>
        /// Name of the map item
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Type of the map item: 0 = FileMap, 1 = Atlas
        /// </summary>
        [DataMember]
        public int MapType { get; set; }

        /// <summary>
        /// Filenames of the Maps. Used for Atlases only
        /// </summary>
        [DataMember]
        public List<string> FileNames { get; set; }

        /// <summary>
        /// Converts a map item object into its data counterpart
        /// </summary>
        /// <param name="mapItem"></param>
        /// <returns></returns>
        public static MapItemData FromMapItem(BaseMapItem mapItem)
        {
            // Dispatches on the runtime type to the typed overloads; a null item reaches GetType
            // and throws NullReferenceException.
            if (mapItem is FileMapItem)
            {
                return FromMapItem(mapItem as FileMapItem);
            }
            else if (mapItem is AtlasMapItem)
            {
                return FromMapItem(mapItem as AtlasMapItem);
            }
            throw new System.Exception("Unsupported map type:" + mapItem.GetType());
        }

        /// <summary>
        /// Converts a file map item into its data counterpart
        /// </summary>
        /// <param name="mapItem"></param>
        /// <returns></returns>
        public static MapItemData FromMapItem(FileMapItem mapItem)
        {
            var result = new MapItemData
            {
                FileName = mapItem.FileName,
                Name = mapItem.Name,
                MapType = 0
            };
            return result;
        }

        /// <summary>
        /// Converts an atlas map item into its data counterpart
        /// </summary>
        /// <param name="mapItem"></param>
        /// <returns></returns>
        public static MapItemData FromMapItem(AtlasMapItem mapItem)
        {
            var result = new MapItemData
            {
                FileNames = mapItem.FileNames,
                Name = mapItem.Name,
                MapType = 1
            };
            // Replaces the shared list from the initializer with a copy, so later changes to the
            // atlas do not alter the saved data.
            result.FileNames = new List<string>();
            result.FileNames.AddRange(mapItem.FileNames);
            return result;
        }
        
        /// <summary>
        /// Converts the data object into a map item object
        /// </summary>
        /// <returns></returns>
        public BaseMapItem ToMapItem()
        {
            // Only 1 (atlas) and 0 (file) are accepted; any other stored value throws.
            if (MapType == 1)
            {
                var result = new AtlasMapItem { Name = this.Name };
                // FileNames must not be null for atlas data, or AddRange throws.
                result.FileNames.AddRange(this.FileNames);
                return result;
            }
            else if (MapType == 0)
            {
                // For file data FileNames is ignored; for atlas data FileName is ignored.
                return new FileMapItem { Name = this.Name, FileName = this.FileName };
            }
            throw new System.Exception("Unsupported map type:" + MapType);
        }
    }
}
