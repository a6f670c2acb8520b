namespace Scout.Explorer.Maps.CityGuideMap.Settings.Items
{
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Threading;

    using Scout.Explorer.Maps.CityGuideMap.Properties;
    using Scout.Explorer.Maps.CityGuideMap.Settings.Items.Atlas;


    public static class CityGuidItemsHelper
    {
        #region Public Methods and Operators

        /// <summary>
        /// Checks if a map item exists.
        /// </summary>
        /// <param name="mapItem">The map Item.</param>
        /// <returns></returns>
        public static bool CheckAvailable(BaseMapItem mapItem)
        {
            // Items that are neither file items nor atlases are reported as unavailable.
            if (mapItem is FileMapItem)
            {
                return CheckAvailable((FileMapItem)@mapItem);
            }
            return mapItem is AtlasMapItem && CheckAvailable((AtlasMapItem)@mapItem);
        }

        /// <summary>
        /// Checks if a map item exists.
        /// </summary>
        /// <param name="mapItem">The map Item.</param>
        /// <returns></returns>
        public static bool CheckAvailable(FileMapItem mapItem)
        {
            return File.Exists(mapItem.FileName);
        }

        /// <summary>
        /// Checks if a map item exists.
        /// </summary>
        /// <param name="mapItem">The map Item.</param>
        /// <returns></returns>
        public static bool CheckAvailable(AtlasMapItem mapItem)
        {
            // An atlas counts as available only if every file exists; an empty atlas returns true
            // because All is true on an empty sequence.
            return mapItem.FileNames.All(File.Exists);
        }

        /// <summary>
        /// Gets the map name.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <returns></returns>
        public static string GetMapName(string fileName)
        {
            // The display name comes from an .ini file beside the map with the same base name,
            // e.g. "C:\maps\a.ctxg" reads "C:\maps\a.ini".
            string iniFileName = Path.ChangeExtension(fileName, ".ini");
            var iniFile = new IniFile(iniFileName);
            CultureInfo culture = Thread.CurrentThread.CurrentUICulture;
            string generalName = "GENERAL";
            // Only the exact culture "de-DE" selects the German section; other German cultures
            // such as "de-AT" read the default section.
            if (culture.Name == "de-DE")
            {
                generalName = "GENERAL_GER";
            }

            string displayName = iniFile.IniReadValue(generalName, "name");
            // A missing or blank name falls back to the file name without extension, e.g. "a" for
            // "C:\maps\a.ctxg".
            if (string.IsNullOrWhiteSpace(displayName))
            {
                displayName = Path.GetFileNameWithoutExtension(fileName);
            }

            return displayName;
        }

        #endregion
    }
}
