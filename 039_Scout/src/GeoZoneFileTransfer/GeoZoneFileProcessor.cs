/*
 * Moves geozone groups in both directions between map-zone XML files and the geozone model. Import
 * runs on a background task: each file is loaded, turned into group view models, and saved group
 * by group through GeoZonesModel. Every asynchronous request is made to behave synchronously by
 * blocking on a ManualResetEvent with a timeout, and failures are collected per file name. Saving
 * a group follows a fixed order: create the group, take the returned group id, attach the group to
 * the scope, then add its zones in batches. Export asks for a target path with a save dialog, then
 * on a background task copies the groups into intermediate GeoZoneGroup objects and writes them as
 * a MapZoneFile, passing corridor widths alongside in a dictionary keyed by zone id.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Win32;
using Scout.Plugins.Core.Client.GeoZones;
using Scout.Plugins.Core.Client.Manager.Geofences.MapZones;
using Scout.Plugins.Core.Client.Manager.Properties;
using Scout.Plugins.Core.GeoZones;
using Scout.Plugins.Core.GeoZones.Changes;
using Scout.Plugins.Core.ObjectOperations;
using Scout.Infrastructure.Geo;
using Scout.Infrastructure.Logging;
using Scout.Plugins.Core.Scopes;


namespace GeoZoneFileTransfer
{
	internal class GeoZoneFileProcessor
	{
		/// <summary>
		/// Returns at once while the work runs on a background task, with files processed one after
		/// another and never in parallel. fileNameToErrorDictionary is shared by the loop and the
		/// save callbacks and holds at most one message per file. The failure callback receives it
		/// if any file failed; otherwise the success callback runs.
		/// </summary>
		public static void ImportMapZoneFiles( string[] fileNames, Action successCallback, Action<IDictionary<string, string>> failureCallback, int?  scopeId, int companyId )
		{
			var fileNameToErrorDictionary = new Dictionary<string, string>();
			// This catch only sees exceptions raised while starting the task; errors inside the
			// task are handled by the per-file handlers below.
			try
			{
				Task.Factory.StartNew( () =>
				{
					foreach (var fileName in fileNames)
					{
						try
						{
							// Set by the save callback, so the loop can wait for this file's save
							// before moving to the next one.
							var waitOperationFinished = new ManualResetEvent(false);
							string errorString = null;
							var mapZonesFile = MapZoneFile.Load(fileName, out errorString);
							// A load error skips the file entirely; nothing from it is converted
							// or saved.
							if( !string.IsNullOrEmpty( errorString ))
							{
								if( !fileNameToErrorDictionary.ContainsKey( fileName ))
								{
									fileNameToErrorDictionary.Add( fileName, errorString );
								}
								continue;
							}
							var geozonesGroups = ConvertMapZoneFileToGeozoneGroups( mapZonesFile , companyId );
							var foreachFileName = fileName;
							var name = fileName;
							// The callback can fire more than once, for example once for a group
							// that timed out and again at the end. The ContainsKey check keeps
							// only the first error for the file, and the first call already
							// releases the wait.
							SaveGeozoneGroupWithScopeId( geozonesGroups , scopeId, delegate( bool success, string errorString2 ) 
							{
								if( !success && ! fileNameToErrorDictionary.ContainsKey( name))
								{
									fileNameToErrorDictionary[ foreachFileName ] = errorString2;
								}
								waitOperationFinished.Set(); 
							} );
							// The save call above blocks until its groups finish and ends by
							// invoking the callback, so the event is normally already set here;
							// the one-minute wait bounds the case where it is not.
							if( !waitOperationFinished.WaitOne( TimeSpan.FromMinutes(1) ))
							{
								fileNameToErrorDictionary.Add( fileName, Resources.GeoGroupsViewModel_TimeoutExceededWarningText );
							}
						}
						catch (InvalidOperationException ex)
						{
							// Each handler records the exception message unless an earlier error
							// for the same file already did, then the loop continues with the next
							// file.
							if (!fileNameToErrorDictionary .ContainsKey(fileName))
							{
								fileNameToErrorDictionary.Add(fileName, ex .Message);
							}
						}
						catch (System.Security.SecurityException ex)
						{
							if (!fileNameToErrorDictionary .ContainsKey(fileName))
							{
								fileNameToErrorDictionary.Add(fileName, ex .Message);
							}
						}
						catch (UnauthorizedAccessException ex)
						{
							if (!fileNameToErrorDictionary .ContainsKey(fileName))
							{
								fileNameToErrorDictionary.Add(fileName, ex .Message);
							}
						}
						catch (PathTooLongException ex)
						{
							if (!fileNameToErrorDictionary .ContainsKey(fileName))
							{
								fileNameToErrorDictionary.Add(fileName, ex .Message);
							}
						}
						catch (DirectoryNotFoundException ex)
						{
							if (!fileNameToErrorDictionary .ContainsKey(fileName))
							{
								fileNameToErrorDictionary.Add(fileName, ex .Message);
							}
						}
						catch (FileNotFoundException ex)
						{
							if (!fileNameToErrorDictionary .ContainsKey(fileName))
							{
								fileNameToErrorDictionary.Add(fileName, ex .Message);
							}
						}
						catch (IOException ex)
						{
							if (!fileNameToErrorDictionary .ContainsKey(fileName))
							{
								fileNameToErrorDictionary.Add(fileName, ex .Message);
							}
						}
						catch (Exception ex)
						{
							// Only exceptions outside the specific I/O and access types above are
							// logged; those types are just recorded.
							LogManager.ExceptionLog.ErrorException(ex);
							if (!fileNameToErrorDictionary .ContainsKey(fileName))
							{
								fileNameToErrorDictionary.Add(fileName, ex .Message);
							}
						}
					}

					// One failed file is enough to make the whole import report failure, and the
					// successful files stay saved.
					if (fileNameToErrorDictionary .Count > 0)
					{
						if (failureCallback  != null)
						{
							failureCallback( fileNameToErrorDictionary );
						}
					}
					else if (successCallback  != null)
					{
						successCallback ();
					}
				});
			}
			catch (Exception ex)
			{
				LogManager.ExceptionLog.ErrorException(ex);
				if (failureCallback  != null)
				{
					failureCallback( fileNameToErrorDictionary );
				}
			}
		}

		/// <summary>
		/// Blocks the calling thread until every group is saved or timed out, then reports through
		/// successCallback(ok, message). Null or empty input reports nothing-to-import, and a
		/// missing scope reports failure; neither sends any request. Groups are saved one at a
		/// time, each with up to 50 seconds.
		/// </summary>
		private static void SaveGeozoneGroupWithScopeId( IList<GeoZoneGroupViewModel> geozonesGroups, int? scopeId, Action<bool, string> successCallback )
		{
			try
			{
				if( geozonesGroups == null || geozonesGroups.Count == 0 )
				{
					if( successCallback != null )
					{
						successCallback( false, Resources.GeoGroupsViewModel_NothingToImportWarningText );
					}
					return;
				}
				if( !scopeId.HasValue )
				{
					if( successCallback != null )
					{
						successCallback( false, Resources.GeoGroupsViewModel_SomeZonesAreNotImportedWarningText );
					}
					return;
				}
				// Сохраняем геозоны, так, чтобы результат завершения одной операции сохранения служил триггером для запуска следующей
				var scopeAssignment = new ObjectScopesAssignment(0, new[] { scopeId.Value }, new int[0]);
				// Cleared by any group whose follow-up steps fail, and decides the final report
				// after the loop.
				bool result = true;
				foreach( var geozoneGroup in geozonesGroups )
				{				
					var fileEvent = new ManualResetEvent(false);
					var groupId = 0;
					// Creates only the group; its zones are added later, once the group id is
					// known.
					var request = new GeozonesChangesRequest()
					{
						AddedGroups = new[] { new GeozonesGroupCreateRequest() { Group = geozoneGroup.GetGroup() } }
					};
					var foreachCrutch = geozoneGroup; // Регион предотвращает выдачу предупреждения об использовании непрогнозируемых данных в анонимной функции

					// The response callback chains the remaining steps for this group and sets
					// fileEvent when they finish.
					GeoZonesModel.Instance.RequestSaveGeoZonesChanges( request, 
					delegate(GeozonesChangesResponse response)
					{
						SaveGroupGeozones( response, delegate( bool success )
						{
							if( !success )
							{
								result = false;
							}
							fileEvent.Set();
						}, ref groupId, scopeAssignment, foreachCrutch );
					}, false );

					// A timeout is reported immediately and the loop goes on with the next group;
					// it does not clear result.
					if( !fileEvent.WaitOne( TimeSpan.FromSeconds(50)) && successCallback != null )
					{
						successCallback( false, Resources.GeoGroupsViewModel_SomeZonesAreNotImportedWarningText );
					}
				}
				if( result )
				{
					if( successCallback != null )
					{
						successCallback( true, string.Empty );
					}
				}
				else if( successCallback != null )
				{
					successCallback( false, Resources.GeoGroupsViewModel_SomeZonesAreNotImportedWarningText );
				}
			}
			catch( Exception ex )
			{
				LogManager.ExceptionLog.ErrorException(ex);
				if( successCallback != null )
				{
					successCallback( false, ex.Message );
				}
			}
		}

		/// <summary>
		/// Finishes one group after its creation response, which must contain exactly one
		/// AddedGroupsInfo entry. It writes that GroupId back through ref groupId, assigns the
		/// group to the scope, then adds the group's zones. Each step waits on its own event: 10
		/// seconds for the scope and 15 seconds per zone batch. Any timeout, refused assignment or
		/// exception ends with successCallback(false), so zones are never sent for a group that was
		/// not attached to the scope.
		/// </summary>
		private static void SaveGroupGeozones( GeozonesChangesResponse response, Action<bool> successCallback, ref int groupId, ObjectScopesAssignment scopeAssignment, GeoZoneGroupViewModel geozoneGroup )
		{
			if( response != null && response.AddedGroupsInfo != null && response.AddedGroupsInfo.Length == 1)
			{
				try
				{
					// Устанавливаем полученный Id группы в наши записи, чтобы сохранить их принадлежность к группе
					groupId = response.AddedGroupsInfo[0].GroupId;
					// Rebuilt with the real group id; only the local parameter is reassigned, so
					// the caller's instance is unchanged.
					scopeAssignment = new ObjectScopesAssignment( groupId, scopeAssignment.AssignedScopeIds, scopeAssignment.UnassignedScopeIds );
					var tmpWaiter = new ManualResetEvent(false);
					bool tmpRes = false;
					// Прикрепляем созданную группу к скоупу
					GeoZonesModel.Instance.RequestAssignScopes( scopeAssignment, delegate( ObjectOperationResponse b )
					{
						try
						{
							// A null response counts as a refusal, and the finally block releases
							// the waiter even if reading the result throws.
							tmpRes = b != null && b.Result;
						}
						finally
						{
							tmpWaiter.Set();
						}
					});
					if( !tmpWaiter.WaitOne(TimeSpan.FromSeconds(10)))
					{
						if( successCallback != null )
						{
							successCallback( false );
						}
						return;
					}
					if( !tmpRes )
					{
						if( successCallback != null )
						{
							successCallback( false );
						}
						return;
					}
					// Zones are sent in batches of at most 100. Tracing 250 zones: the first 100
					// fill the chunk. Zone 101 finds Count 100, so those 100 are sent, the chunk
					// is cleared and zone 101 starts the next batch. The same happens at zone 201,
					// and the last 50 go in the request after the loop.
					var chunk = new List<GeozoneDto>();
					foreach( var geozone in geozoneGroup.Geozones)
					{
						// Set before GetGeozone is called, so the group id is in place when the
						// DTO is taken from the view model.
						geozone.GroupId = groupId;
						if( chunk.Count >= 100 )
						{
							var fileEvent2 = new ManualResetEvent(false);
							var request2 = new GeozonesChangesRequest()
							{
								AddedZones = chunk.ToArray()
							};
							// Only the arrival of a response is checked, not its content, so a
							// batch fails here only by timing out.
							GeoZonesModel.Instance.RequestSaveGeoZonesChanges( request2, x => fileEvent2.Set(), false );

							if( !fileEvent2.WaitOne(TimeSpan.FromSeconds(15)))
							{
								if( successCallback != null )
								{
									successCallback( false );
								}
								return;
							}
							chunk.Clear();									
							chunk.Add( geozone.GetGeozone() );
						}
						else
						{
							chunk.Add( geozone.GetGeozone() );	
						}
					}
					// Создаём геозоны, прикреплённые к созданной группе
					if( chunk.Count > 0)
					{
						// Sends what is left after the loop; the chunk is empty only when the
						// group has no zones.
						var fileEvent2 = new ManualResetEvent(false);
						var request2 = new GeozonesChangesRequest()
						{
							AddedZones = chunk.ToArray()
						};
						GeoZonesModel.Instance.RequestSaveGeoZonesChanges( request2, x => fileEvent2.Set(), false );

						if( !fileEvent2.WaitOne(TimeSpan.FromSeconds(15)))
						{
							if( successCallback != null )
							{
								successCallback( false );
							}
							return;
						}									
					}
					if( successCallback != null )
					{
						successCallback( true );
					}
				}
				catch (Exception)
				{
					if( successCallback != null )
					{
						successCallback( false );
					}
				}
			}
			else
			{
				if( successCallback != null )
				{
					successCallback( false );
				}
			}
		}


		/// <summary>
		/// Converts a loaded MapZoneFile into one GeoZoneGroupViewModel per file group, stamped
		/// with companyId and the file's group id; a null file yields an empty collection. Each
		/// zone copies its bounding box, colour, visibility and geocoding flag. Polygons and
		/// tunnels also get their point lists, and a tunnel's width becomes Thickness. A POI's
		/// Thickness is a radius derived from its bounding area, while ellipse and rectangle zones
		/// keep only the bounding box.
		/// </summary>
		private static ObservableCollection<GeoZoneGroupViewModel> ConvertMapZoneFileToGeozoneGroups(MapZoneFile mapZoneFile, int companyId)
		{
			ObservableCollection<GeoZoneGroupViewModel> geozoneGroups = new ObservableCollection<GeoZoneGroupViewModel>();
			if (mapZoneFile == null)
			{
				return geozoneGroups;
			}
			foreach (MapZoneGroup file in mapZoneFile.Groups)
			{
				GeoZoneGroupViewModel group = new GeoZoneGroupViewModel(
					new GeozoneGroupDto() { Color = new Scout.Infrastructure.ScoutColor( file.Color.A, file.Color.R, file.Color.G, file.Color.B), Name = file.Name, CompanyId = companyId, Id = file.IdGroup }, false);
				// A group without a Zones list becomes an empty group rather than an error.
				if (file.Zones != null)
				{
					foreach (MapZone zone in file.Zones)
					{
						GeozoneDto resultZone = ConvertMapZoneTypeToGeozoneType(zone.ShapeType);
						resultZone.IsVisible = zone.IsVisible;
						resultZone.Name = zone.Name;
						resultZone.OuterArea = new Scout.Infrastructure.Geo.Area(zone.NorthLat, zone.WestLon, zone.SouthLat, zone.EastLon);
						resultZone.Color = new Scout.Infrastructure.ScoutColor( zone.Color.A, zone.Color.R, zone.Color.G, zone.Color.B);
						resultZone.UseInGeocoding = zone .IsAddressSearch;
						resultZone.GroupId = file.IdGroup;
						if (zone.ShapeType == MapZoneShapeType.Polygon)
						{
							SetGeoZoneLocations(resultZone, zone.Polygon.Coordinates);
						}
						else if (zone.ShapeType == MapZoneShapeType.Tunnel)
						{
							SetGeoZoneLocations(resultZone, zone.Tunnel.Coordinates);
							resultZone.Thickness = zone.Tunnel.Width;
						}
						else if (zone.ShapeType == MapZoneShapeType.Poi)
						{
							resultZone.Thickness = GeozoneArea.GetRadiusFromAreaM( resultZone.OuterArea.Value );
						}
						var geozone = new GeoZoneViewModel(resultZone);

						group.Geozones.Add(geozone);
					}
				}
				geozoneGroups.Add(group);
			}
			return geozoneGroups;
		}

		/// <summary>
		/// Maps the file shape to GeozoneType, with Ellipse becoming Circle and Tunnel becoming
		/// Corridor. A value outside the five cases leaves Type at its default.
		/// </summary>
		private static GeozoneDto ConvertMapZoneTypeToGeozoneType(MapZoneShapeType mapZoneType)
		{
			GeozoneDto zone = new GeozoneDto();
			switch (mapZoneType)
			{
				case MapZoneShapeType.Ellipse:
					{
						zone.Type = GeozoneType.Circle;
						break;
					}
				case MapZoneShapeType.Polygon:
					{
						zone.Type = GeozoneType.Polygon;
						break;
					}
				case MapZoneShapeType.Rectangle:
					{
						zone.Type = GeozoneType.Rectangle;
						break;
					}
				case MapZoneShapeType.Tunnel:
					{
						zone.Type = GeozoneType.Corridor;
						break;
					}
				case MapZoneShapeType.Poi:
					{
						zone.Type = GeozoneType.Poi;
						break;
					}
			}
			return zone;
		}

		/// <summary>
		/// Copies every point, in order, into a new Location array; a null pointList makes Select
		/// throw.
		/// </summary>
		private static void SetGeoZoneLocations(GeozoneDto geoZoneDto, IEnumerable< Scout.Plugins.Core.Client.Manager.Geofences.MapZones.LatLon > pointList)
		{
			geoZoneDto.Locations = pointList.Select(point => new Scout.Infrastructure.Geo.Location(point.Lat, point.Lon)).ToArray();
		}

		/// <summary>
		/// Shows the save dialog on the calling thread. On OK, conversion and writing run on a
		/// background task and callback gets true or false; on cancel it gets null at once. Any
		/// exception during conversion or saving is logged and turned into false.
		/// </summary>
		public static void ExportGeoZoneGroups(IReadOnlyCollection<GeoZoneGroupViewModel> items, Action<bool?> callback)
		{
			var saveFileDialog = new SaveFileDialog
			{
				DefaultExt = "xml",
				InitialDirectory = AppDomain.CurrentDomain.BaseDirectory + "\\Map Zones",
				Title = "Экспорт групп геозон",
				Filter = "MapZone group files (*.xml)|*.xml",
				FilterIndex = 0,
				RestoreDirectory = true
			};
			bool? dialogResult = saveFileDialog.ShowDialog();
			if (dialogResult == true)
			{
				var zonesFilePath = saveFileDialog.FileName;
				var task = Task.Factory.StartNew(() =>
				{
					try
					{
						Dictionary<int, double?> tunnelGeoZoneIdToRadius;
						var geoZGroups = ConvertGeoZoneFileToMapZonesGroup(items, out tunnelGeoZoneIdToRadius);
						ConvertGeoZoneGroupToMapZoneFileAndSave(zonesFilePath, geoZGroups, tunnelGeoZoneIdToRadius);
						return true;
					}
					catch (Exception ex)
					{
						LogManager.ExceptionLog.ErrorException(ex);
						return false;
					}
				}).ContinueWith(x =>
				{
					if (callback != null)
					{
						callback(x.IsCompleted && x.Result);
					}
				});
			}
			else
			{
				if (callback != null)
				{
					callback(null);
				}
			}
		}

		/// <summary>
		/// Copies each view model group into a GeoZoneGroup with GeoZone children and GeoPoints.
		/// Each item is loaded first with a 60-second wait, and a group that does not load in time
		/// is left out without any error. Corridor thickness is returned separately in
		/// tunnelGeoZoneIdToRadius, keyed by zone id, and is later used as the tunnel width.
		/// </summary>
		private static IEnumerable<GeoZoneGroup> ConvertGeoZoneFileToMapZonesGroup(IReadOnlyCollection<GeoZoneGroupViewModel> collection, out Dictionary<int, double?> tunnelGeoZoneIdToRadius)
		{
			tunnelGeoZoneIdToRadius = new Dictionary<int, double?>();
			if (collection == null)
			{
				// Thrown inside the export task, so the caller sees it as callback(false).
				throw new ArgumentNullException("collection");
			}
			if (collection.Count == 0)
			{
				return new List<GeoZoneGroup>();
			}
			List<GeoZoneGroup> list = new List<GeoZoneGroup>();
			foreach (var item in collection)
			{
				if (item.Load(null).Wait(TimeSpan.FromSeconds(60)))
				{
					GeoZoneGroup groupElement = new GeoZoneGroup
					{
						Color = item.Color,
						GeoZones = new List<GeoZone>(),
					};
					foreach (var zone in item.Geozones)
					{
						GeoZone geoZone = new GeoZone
						{
							GeoPoints = new List<GeoPoint>()
						};
						foreach (var location in zone.Locations)
						{
							geoZone.GeoPoints.Add(new GeoPoint(zone.GeozoneId, geoZone, location.Latitude, location.Longitude));
						}
						geoZone.Group = groupElement;
						geoZone.GroupId = groupElement.Id;
						geoZone.Id = zone.GeozoneId;
						geoZone.IsVisible = zone.IsVisible;
						geoZone.Name = zone.Name;
						geoZone.WestLon = zone.NorthWest.Longitude; //берём координаты с границ.
						geoZone.EastLon = zone.NorthEast.Longitude;
						geoZone.NorthLat = zone.NorthWest.Latitude;
						geoZone.SouthLat = zone.SouthWest.Latitude;
						geoZone.Color = zone.Color;
						geoZone.IsVisible = zone.IsVisible;
						geoZone.IsAddressSearch = zone.UseInGeocoding;
						if (zone.GeozoneType != GeozoneType.Unknown)
						{
							// A POI is written as shape code 1, and every other known type as its
							// GeozoneType value minus one; an Unknown type leaves ShapeType
							// unchanged. ConvertGeoZoneGroupToMapZoneFileAndSave casts this code
							// straight back to MapZoneShapeType.
							geoZone.ShapeType = zone.GeozoneType == GeozoneType.Poi ? 1 : (((int)zone.GeozoneType) - 1);
						}
						if (zone.GeozoneType == GeozoneType.Corridor)
						{
							// Uses indexer assignment, so if a zone id repeats, the last thickness
							// wins.
							tunnelGeoZoneIdToRadius[geoZone.Id] = zone.Thickness;
						}
						groupElement.GeoZones.Add(geoZone);
					}
					groupElement.Id = item.GroupId;
					groupElement.IsVisible = item.IsVisible;
					groupElement.Name = item.Name;
					groupElement.Color = item.Color;
					groupElement.IsAddressSearch = item.UseInGeocoding;
					list.Add(groupElement);
				}
			}
			return list;
		}

		/// <summary>
		/// Builds a MapZoneFile for filePath from the intermediate groups and writes it with Save.
		/// Only polygons and tunnels get point lists; other shapes are stored by their bounding box
		/// alone.
		/// </summary>
		private static void ConvertGeoZoneGroupToMapZoneFileAndSave(string filePath, IEnumerable<GeoZoneGroup> collection, Dictionary<int, double?> tunnelGeoZoneIdToRadius)
		{
			MapZoneFile result = new MapZoneFile(filePath);
			foreach (var group in collection)
			{
				MapZoneGroup groupElement = new MapZoneGroup(group.Name, 
					group.Color, 
					group.IsVisible, 
					group.IsAddressSearch
					);
				foreach (var zone in group.GeoZones)
				{
					MapZone mapZone = new MapZone(zone.Name, 
						(MapZoneShapeType)zone.ShapeType, 
						zone.SouthLat, 
						zone.WestLon, 
						zone.NorthLat, 
						zone.EastLon, 
						zone.Color, 
						zone.IsVisible, 
						zone.IsAddressSearch,
						zone.Id,
						zone.GroupId);
					if (mapZone.ShapeType == MapZoneShapeType.Polygon)
					{
						PolygonZone polygonZone = new PolygonZone
						{
							Coordinates = new List<Scout.Plugins.Core.Client.Manager.Geofences.MapZones.LatLon>()
						};
						foreach (var geopoint in zone.GeoPoints)
						{
							polygonZone.Coordinates.Add(new Scout.Plugins.Core.Client.Manager.Geofences.MapZones.LatLon { Lat = geopoint.Lat, Lon = geopoint.Lon });
						}
						mapZone.Polygon = polygonZone;
					}
					if (mapZone.ShapeType == MapZoneShapeType.Tunnel)
					{
						double width = 10;// default value for tunnel
						double? widthCandidate;
						// A missing entry or a null thickness keeps the default width.
						if (tunnelGeoZoneIdToRadius != null && tunnelGeoZoneIdToRadius.TryGetValue(zone.Id, out widthCandidate))
						{
							if (widthCandidate .HasValue)
							{
								width = widthCandidate.Value;
							}
						}
						// Width is truncated to int, so a thickness of 12.7 is written as 12.
						TunnelZone tunnelZone = new TunnelZone
						{
							Coordinates = new List<Scout.Plugins.Core.Client.Manager.Geofences.MapZones.LatLon>(),
							Width = (int)width
						};
						foreach (var geopoint in zone.GeoPoints)
						{
							tunnelZone.Coordinates.Add(new Scout.Plugins.Core.Client.Manager.Geofences.MapZones.LatLon { Lat = geopoint.Lat, Lon = geopoint.Lon });
						}
						mapZone.Tunnel = tunnelZone;
					}
					groupElement.Zones.Add(mapZone);
				}
				result.Groups.Add(groupElement);
			}
			// The file is written only after every group and zone has been added; an exception
			// here propagates to the export task, which reports false.
			result.Save();
		}
	}
}
