/*
 * Turns GMap.NET map provider Ids into display names from the project's resources, and lists which
 * providers have such a name. One static dictionary, built when the class is first used, is the
 * only state, and both methods read it: GetMapIds hands out its keys, and GetMapName looks up one
 * key and runs the stored function to get the text. Nothing is ever added or removed after
 * start-up, and the methods may be called in any order.
 */
using System;
using System.Collections.Generic;
using Scout.Explorer.Maps.GMap.Properties;
using GMap.NET.MapProviders;

namespace Scout.Explorer.Maps.GMap.Model
{
    public static class MapNames
    {
        /// <summary>
        /// Each value is a function rather than a string, so every call reads the resource property
        /// again instead of keeping text fixed at type initialization. The collection initializer
        /// calls Add, so two providers sharing an Id would throw when the class is initialized.
        /// Every entry must therefore have a distinct Id.
        /// </summary>
        private static readonly Dictionary<Guid, Func<string>> Names = new Dictionary<Guid, Func<string>>
                                                                           {
                                                                               { GMapProviders.OpenStreetMap.Id, () => Resources.MapNames_Default_OpenStreetMap },
                                                                               { GMapProviders.YandexFolkMapProvider.Id, () => Resources.MapNames_Default_YandexFolkMap},
                                                                               { GMapProviders.YandexMap.Id, () => Resources.MapNames_Default_YandexMap},
                                                                               { GMapProviders.YandexSatelliteMap.Id, () => Resources.MapNames_Default_YandexSattelites},
                                                                               { GMapProviders.YandexHybridMap.Id, () => Resources.MapNames_Default_YandexHybrid},
                                                                               { GMapProviders.YandexProbkiProvider.Id, () => Resources.MapNames_Default_YandexJamTraficMap},
                                                                               { GMapProviders.DoubleGisMap.Id, () => Resources.MapNames_Default_DoubleGis},
                                                                               { GMapProviders.GoogleMap.Id, () => Resources.MapNames_Default_GoogleMap},
                                                                               { GMapProviders.GoogleSatelliteMap.Id, () => Resources.MapNames_Default_GoogleSatellite},
                                                                               { GMapProviders.GoogleTerrainMap.Id, () => Resources.MapNames_Default_GoogleTerrain},
                                                                               { GMapProviders.GoogleHybridMap.Id, () => Resources.MapNames_Default_GoogleHybrid},
                                                                               { GMapProviders.YahooMap.Id, () => Resources.MapNames_Default_YahooMap},
                                                                               { GMapProviders.YahooSatelliteMap.Id, () => Resources.MapNames_Default_YahooSatellite},
                                                                               { GMapProviders.YahooHybridMap.Id, () => Resources.MapNames_Default_YahooHybrid},
                                                                               { GMapProviders.BingMap.Id, () => Resources.MapNames_Default_BingMap},
                                                                               { GMapProviders.BingSatelliteMap.Id, () => Resources.MapNames_Default_BingSatellite},
                                                                               { GMapProviders.BingHybridMap.Id, () => Resources.MapNames_Default_BingHybrid},
                                                                               { GMapProviders.MailRuMap.Id, () => Resources.MapNames_Default_MailRuMap},
                                                                               { GMapProviders.NavitelMap.Id, () => Resources.MapNames_Default_NavitelMap},
                                                                               { GMapProviders.ScoutSvgMaps.Id, () => Resources.MapNames_Default_Svg},
                                                                           };

        /// <summary>
        /// Returns the dictionary's own key collection rather than a copy. The Dictionary contract
        /// does not guarantee its order, so callers that show these Ids in a list should sort them
        /// if the order matters.
        /// </summary>
        public static IEnumerable<Guid> GetMapIds()
        {
            return Names.Keys;
        }

        /// <summary>
        /// An Id that is not in the table, Guid.Empty included, gives string.Empty rather than null
        /// or an exception, so callers can tell an unnamed provider by its empty text.
        /// </summary>
        public static String GetMapName(Guid id)
        {
            if (!Names.ContainsKey(id))
            {
                return string.Empty;
            }
            // The key is known to exist at this point, so the indexer cannot throw. The function
            // runs only now, which reads the resource at the moment the name is requested.
            return Names[id]();
        }
    }
}
