/*
 * Checks whether map files exist on disk, and reads a map's display title from an ini file stored
 * next to it.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Scout.Explorer.Maps.IngitMap.Settings.ViewModel;

namespace Scout.Explorer.Maps.IngitMap.Settings {

	public static class IngitMapItemsHelper
	{
		/// <summary>
		/// Dispatches on the runtime type, and any other subtype counts as unavailable.
		/// </summary>
		public static bool CheckAvailable(BaseMapItem mapItem)
		{
			if (mapItem is FileMapItem)
			{
				return CheckAvailable((FileMapItem)mapItem);
			}
			if (mapItem is AtlasMapItem)
			{
				return CheckAvailable((AtlasMapItem)mapItem);
			}
			return false;
		}

		public static bool CheckAvailable(FileMapItem mapItem)
        {
		    return File.Exists(mapItem.FileName);
		}

		public static bool CheckAvailable(AtlasMapItem mapItem)
		{
			// All returns true for an empty list, so an atlas with no files counts as available.
			return mapItem.FileNames.All(File.Exists);
		}

	    /// <summary>
	    /// For "maps/a.map" it reads "maps/a.ini", using the PL-Title section only for the pl-PL UI
	    /// culture and Title otherwise. A blank or missing Name falls back to "a".
	    /// </summary>
	    public static String GetMapName(string fileName) {
            var iniName = Path.ChangeExtension(fileName, "ini");
            var iniSettings = new IniFile(iniName);

            var culture = Thread.CurrentThread.CurrentUICulture;

            var section = "Title";
            if (culture.Name == "pl-PL")
                section = "PL-Title";

            var result = iniSettings.IniReadValue(section, "Name");

            if (String.IsNullOrWhiteSpace(result))
            {
                result = Path.GetFileNameWithoutExtension(fileName);
            }

	        return result;
	    }
	}
}
