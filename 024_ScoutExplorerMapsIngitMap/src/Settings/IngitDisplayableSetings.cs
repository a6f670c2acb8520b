/*
 * Converts settings entries into the map items used by the map plugin.
 */
using Scout.Explorer.Maps.IngitMap.Model;
using Scout.Explorer.Maps.IngitMap.Settings.View;
using Scout.Explorer.Maps.IngitMap.Settings.ViewModel;
using Scout.Plugins.Map.Client.Map;

namespace Scout.Explorer.Maps.IngitMap.Settings
{
	public class IngitDisplayableSetings
	{
		IngitSettingsView _view;

		/// <summary>
		/// A FileMapItem becomes an IngitMapItem that passes Name as both of its first two
		/// arguments and carries the file name over. An AtlasMapItem becomes an IngitAtlasItem with
		/// its file names appended. Null, or any other subtype, yields null.
		/// </summary>
		private static IMapItem ToMapItem( BaseMapItem item )
	    {
	        if ( item == null ) {
	            return null;
	        }
            if (item is FileMapItem)
            {
                var mapItem = item as FileMapItem;

                return new IngitMapItem(mapItem.Name, mapItem.Name, mapItem.FileName)
                {
                    IsAvailable = mapItem.IsAvailable
                };
            }
		    
            var atlasMapItem = item as AtlasMapItem;
            IngitAtlasItem result = null;

            if (atlasMapItem != null)
            {
                result = new IngitAtlasItem(atlasMapItem.Name, atlasMapItem.Name);

                // AddRange appends to the list the new item already holds rather than replacing
                // it.
                result.FileNames.AddRange(atlasMapItem.FileNames);
                result.IsAvailable = atlasMapItem.IsAvailable;
            }

	        return result;
	    }
	}
}
