/*
 * Presents one BaseMapItem for editing in settings, copying its Name and IsAvailable and deriving
 * Path and MapType from the item's concrete subtype.
 */
namespace Scout.Explorer.Maps.CityGuideMap.Settings.Items
{
    using System.IO;
    using System.Linq;

    using Scout.Explorer.Maps.CityGuideMap.Properties;
    using Scout.Explorer.Maps.CityGuideMap.Settings.Items.Atlas;
    using Scout.Infrastructure.Client;


    public class BaseMapItemViewModel:ViewModelBase
    {
        #region Fields

        private string _name;

        private readonly BaseMapItem _mapItem;

        #endregion

        #region Constructors and Destructors

        public BaseMapItemViewModel(BaseMapItem mapItem)
        {
            _mapItem = mapItem;
            Name = _mapItem.Name;
            IsAvailable = _mapItem.IsAvailable; 
            // A FileMapItem gives its own file name and the file type label; an AtlasMapItem gives
            // the folder of its first file, so ["C:\maps\a.ctxg", ...] yields C:\maps. An empty
            // atlas or any other subtype leaves Path unset.
            SetPathAndType(mapItem);
        }

        private void SetPathAndType(BaseMapItem mapItem)
        {
            if (mapItem is FileMapItem)
            {
                Path = (mapItem as FileMapItem).FileName;
                MapType = Resources.MapSettingsMapItemTypeFile;
            }
            else if (mapItem is AtlasMapItem)
            {
                MapType = Resources.MapSettingsMapItemTypeAtlas;
                var firstItem = (mapItem as AtlasMapItem).FileNames.FirstOrDefault();
                if (firstItem != null)
                {
                    Path = System.IO.Path.GetDirectoryName(firstItem);
                }
            }
        }

        #endregion

        #region Public Properties

        public string Name
   
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
                // Every assignment sets IsChanged, including the one made in the constructor.
                IsChanged = true;
            }
        }

        public bool IsAvailable { get; set; }

        public string Path { get; set; }

        /// <summary>
        /// The wrapped model is returned as given; a new Name set here is not copied back to it.
        /// </summary>
        public BaseMapItem MapItem { get { return _mapItem; }}


        /// <summary>
        /// Gets or sets the type of the city guide atlas item.
        /// </summary>
        public string MapType { get; set; }

        #endregion
    }
}
