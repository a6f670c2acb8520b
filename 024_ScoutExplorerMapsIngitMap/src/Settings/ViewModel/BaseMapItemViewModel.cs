/*
 * Wraps a BaseMapItem for the settings list. It copies the item's name and availability once, at
 * construction, and derives Path and a localized MapType label from the item's concrete kind.
 * Items that are neither FileMapItem nor AtlasMapItem get no Path and no MapType.
 */
using System.Linq;
using System.IO;
using Scout.Explorer.Maps.IngitMap.Properties;
using Scout.Infrastructure.Client;

namespace Scout.Explorer.Maps.IngitMap.Settings.ViewModel
{
   public class BaseMapItemViewModel : ViewModelBase
   {
      private string _name;

      public string Name
      {
         get { return _name; }
         set
         {
            // Any assignment sets IsChanged, even one that repeats the current value. The
            // constructor's own assignment of Name also goes through this setter.
            _name = value;
            IsChanged = true;
         }
      }

      public bool IsAvailable { get; set; }
      public string Path { get; set; }
      public BaseMapItem MapItem { get{return _mapItem;} }
      public string MapType { get; set; }

      private readonly BaseMapItem _mapItem;

      public BaseMapItemViewModel(BaseMapItem mapItem)
      {
         _mapItem = mapItem;
         Name = _mapItem.Name;
         IsAvailable = _mapItem.IsAvailable;
         if (mapItem is FileMapItem)
         {
            // A file map shows its full file path.
            Path = (mapItem as FileMapItem).FileName;
            MapType = Resources.MapSettingsMapItemTypeFile;
         }
         else
         {
            if (mapItem is AtlasMapItem)
            {
               MapType = Resources.MapSettingsMapItemTypeAtlas;
               // An atlas shows the directory of its first file. With no file names, Path stays
               // null.
               var path = (mapItem as AtlasMapItem).FileNames.FirstOrDefault();
               if(path != null)
                  Path = System.IO.Path.GetDirectoryName(path);
            }
         }
      }

   }
}
