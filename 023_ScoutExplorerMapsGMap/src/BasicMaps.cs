/*
 * Holds a fixed lookup from GMap.NET provider identifiers to functions that return each provider's
 * display name from the assembly's resources. The table is built once, when BasicMaps is first
 * used. GetMaps hands it out unchanged, so callers can turn a provider Id into a label or list the
 * fourteen built-in providers. Because the values are functions rather than strings, the resource
 * lookup happens each time a name is requested, not when the table is built.
 */
using System;
using System.Collections.Generic;

using GMap.NET;
using GMap.NET.MapProviders;

using Scout.Explorer.Maps.GMap.Properties;

namespace Scout.Explorer.Maps.GMap
{
	/// <summary>
	/// There is no instance to construct. The only state is the Names table, which is created
	/// during type initialisation.
	/// </summary>
	public static class BasicMaps
	{
		/// <summary>
		/// The keys are the Id property of each GMapProviders instance; for example,
		/// GMapProviders.BingMap.Id maps to a function returning
		/// Resources.MapNames_Default_BingMap. The collection initializer calls Add for each pair,
		/// so two entries with the same provider Id would throw during type initialisation and
		/// leave BasicMaps unusable. A provider not listed here simply has no entry: TryGetValue on
		/// it returns false and there is no fallback name. Each new entry needs a matching resource
		/// property for its lambda to compile.
		/// </summary>
		private static readonly Dictionary<Guid, Func<string>> Names = new Dictionary<Guid, Func<string>>
		                                                               {
			                                                               {
				                                                               GMapProviders.OpenStreetMap.Id,
				                                                               () => Resources.MapNames_Default_OpenStreetMap
			                                                               },
			                                                               {
				                                                               GMapProviders.YandexMap.Id,
				                                                               () => Resources.MapNames_Default_YandexMap
			                                                               },
			                                                               {
				                                                               GMapProviders.YandexSatelliteMap.Id,
				                                                               () => Resources.MapNames_Default_YandexSattelites
			                                                               },
			                                                               {
				                                                               GMapProviders.YandexHybridMap.Id,
				                                                               () => Resources.MapNames_Default_YandexHybrid
			                                                               },
			                                                               {
				                                                               GMapProviders.DoubleGisMap.Id,
				                                                               () => Resources.MapNames_Default_DoubleGis
			                                                               },
			                                                               {
				                                                               GMapProviders.GoogleMap.Id,
				                                                               () => Resources.MapNames_Default_GoogleMap
			                                                               },
			                                                               {
				                                                               GMapProviders.GoogleSatelliteMap.Id,
				                                                               () => Resources.MapNames_Default_GoogleSatellite
			                                                               },
			                                                               {
				                                                               GMapProviders.GoogleTerrainMap.Id,
				                                                               () => Resources.MapNames_Default_GoogleTerrain
			                                                               },
			                                                               {
				                                                               GMapProviders.GoogleHybridMap.Id,
				                                                               () => Resources.MapNames_Default_GoogleHybrid
			                                                               },
			                                                               {
				                                                               GMapProviders.BingMap.Id,
				                                                               () => Resources.MapNames_Default_BingMap
			                                                               },
			                                                               {
				                                                               GMapProviders.BingSatelliteMap.Id,
				                                                               () => Resources.MapNames_Default_BingSatellite
			                                                               },
			                                                               {
				                                                               GMapProviders.BingHybridMap.Id,
				                                                               () => Resources.MapNames_Default_BingHybrid
			                                                               },
			                                                               {
				                                                               GMapProviders.NavitelMap.Id,
				                                                               () => Resources.MapNames_Default_NavitelMap
			                                                               },
			                                                               {
				                                                               GMapProviders.WikiMapiaMap.Id,
				                                                               () => Resources.MapNames_Default_WikimapiaMap
			                                                               }
		                                                               };

		/// <summary>
		/// Returns the Names instance itself, typed as IReadOnlyDictionary, not a copy. Every call
		/// yields the same object with the same fourteen entries, and the interface offers no way
		/// to add or remove them.
		/// </summary>
		public static IReadOnlyDictionary<Guid, Func<string>> GetMaps()
		{
			// Callers must invoke the returned function to get text. For example,
			// GetMaps()[GMapProviders.OpenStreetMap.Id]() yields the OpenStreetMap resource string
			// for the culture in effect at that moment.
			return Names;
		}
	}
}
