/*
 * Serves geozone data to the client through one shared instance. Each request looks up the
 * geozones repository again and turns its transfer objects into GeoZoneViewModel instances.
 * Callback-style methods hand the work to the base-class AsyncMethodExecute helper. Task-returning
 * methods run on the thread pool, report any exception to ExceptionPolicy, and turn that exception
 * or a missing repository into an empty result. The mass lookup by group ids goes through the
 * base-class ExecuteAsync. The docking methods keep no state and only raise events for the
 * handlers subscribed at that moment.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Linq;
using System.Threading.Tasks;
using Scout.Infrastructure;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Repositories;
using Scout.Plugins.Core.GeoZones;
using Scout.Plugins.Core.GeoZones.Changes;
using Scout.Plugins.Core.ObjectOperations;

namespace Scout.Plugins.Core.Client.GeoZones
{
    public class GeoZonesModel : ModelBase
    {
        #region Singleton

        /// <summary>
        /// Lazy&lt;T&gt; in its default mode creates the single instance on first access, even when
        /// several threads reach Instance at once.
        /// </summary>
        private static readonly Lazy<GeoZonesModel> InstanceFactory = new Lazy<GeoZonesModel>(() => new GeoZonesModel());

        public static GeoZonesModel Instance
        {
            get { return InstanceFactory.Value; }
        }

        private GeoZonesModel()
        {
            // nothing to do here
        }

        #endregion

        /// <summary>
        /// The repository is looked up on every call, and the result is null when either the
        /// controller or the repository is absent. Every caller below checks for that null.
        /// </summary>
        private static IGeozonesRepository GetRepository()
        {
            IGeozonesRepository result = RepositoryController.Instance?.GetRepository<IGeozonesRepository>();

            return result;
        }

        #region Groups

        /// <summary>
        /// Without a repository, the collection view model receives null in place of a group
        /// collection.
        /// </summary>
        public void RequestGeoGroups(Action<GeoZonesCollectionViewModel> callback)
        {
            AsyncMethodExecute(
                () => new GeoZonesCollectionViewModel(GetRepository()?.GetGeozoneGroups()),
                callback);
        }

        /// <summary>
        /// Callers get an empty collection built with false, not a faulted task, when the
        /// repository is missing or any step throws.
        /// </summary>
        public Task<GeoZonesCollectionViewModel> RequestScopeGeoGroups(int scopeId)
        {
            return Task.Factory.StartNew(() =>
            {
                try
                {
                    IGeozonesRepository repository = GetRepository();
                    if (repository == null)
                        return new GeoZonesCollectionViewModel(false, new GeoZoneGroupViewModel[0]);

                    return new GeoZonesCollectionViewModel(repository.GetScopeGeozoneGroups(scopeId));
                }
                catch (Exception ex)
                {
                    ExceptionPolicy.Instance?.HandleException(ex);
                    return new GeoZonesCollectionViewModel(false, new GeoZoneGroupViewModel[0]);
                }
            });
        }

        /// <summary>
        /// Follows the same pattern as RequestScopeGeoGroups, keyed by position instead of scope.
        /// </summary>
        public Task<GeoZonesCollectionViewModel> RequestPositionGeoGroups(int positionId)
        {
            return Task.Factory.StartNew(() =>
            {
                try
                {
                    IGeozonesRepository repository = GetRepository();
                    if (repository == null)
                        return new GeoZonesCollectionViewModel(false, new GeoZoneGroupViewModel[0]);

                    return new GeoZonesCollectionViewModel(repository.GetPositionGeozoneGroups(positionId));
                }
                catch (Exception ex)
                {
                    ExceptionPolicy.Instance?.HandleException(ex);
                    return new GeoZonesCollectionViewModel(false, new GeoZoneGroupViewModel[0]);
                }
            });
        }

        /// <summary>
        /// Loads every group first. It then asks for the geofences of all those groups in one mass
        /// request and pairs each group with its own geofences.
        /// </summary>
        public Task<GeoZoneGroupViewModel[]> RequestMassGroupGeofences()
        {
            return Task.Factory.StartNew(() =>
            {
                try
                {
                    IGeozonesRepository repository = GetRepository();
                    if (repository == null)
                        return new GeoZoneGroupViewModel[0];

                    GeozoneGroupCollection geofenceGroups = repository.GetGeozoneGroups();
                    if (geofenceGroups == null || geofenceGroups.Groups == null)
                        return new GeoZoneGroupViewModel[0];

                    GeozoneGroupDto[] geofenceGroupsArray = geofenceGroups.Groups;
                    GeofenceDtoDictionary geofenceDictionary =
                        repository.GetMassGroupGeofences(new ObjectIdsRequest(geofenceGroupsArray.Select(gr => gr.Id).ToArray()));

                    if (geofenceDictionary == null || geofenceDictionary.GeofenceByGroups == null)
                        return new GeoZoneGroupViewModel[0];

                    List<GeoZoneGroupViewModel> resultList =
                        new List<GeoZoneGroupViewModel>(geofenceGroupsArray.Length);

                    foreach (var gz in geofenceGroupsArray)
                    {
                        // Groups that are null or have no dictionary entry are dropped, so the
                        // result keeps the order of the group list but can be shorter. Example:
                        // for groups 1, 2 and 3 with entries only for 1 and 3, two view models
                        // come back.
                        if (gz == null || !geofenceDictionary.GeofenceByGroups.TryGetValue(gz.Id, out var geozones))
                            continue;

                        var geozonesGroup = geozones.Select(i => new GeoZoneViewModel(i));
                        resultList.Add(GeoZoneGroupViewModel.Create(gz, geozonesGroup));
                    }

                    return resultList.ToArray();
                }
                catch (Exception ex)
                {
                    ExceptionPolicy.Instance?.HandleException(ex);
                    return new GeoZoneGroupViewModel[0];
                }
            });
        }

        /// <summary>
        /// The onlyInvisible flag is passed to the repository request as given. A collection whose
        /// Geozones is null yields an empty array.
        /// </summary>
        public Task<GeoZoneViewModel[]> RequestGroupGeoZones(int groupId, bool onlyInvisible)
        {
            return Task.Factory.StartNew(() =>
            {
                try
                {
                    IGeozonesRepository repository = GetRepository();
                    if (repository == null)
                        return new GeoZoneViewModel[0];

                    GeozoneCollection geozoneCollection =
                        repository.GetGroupGeozones(new GetGroupGeozonesRequest(groupId, onlyInvisible));
                    return geozoneCollection != null
                        ? (geozoneCollection.Geozones ?? new GeozoneDto[0])
                            .Select(zone => new GeoZoneViewModel(zone))
                            .ToArray()
                        : new GeoZoneViewModel[0];
                }
                catch (Exception ex)
                {
                    ExceptionPolicy.Instance?.HandleException(ex);
                    return new GeoZoneViewModel[0];
                }
            });
        }

        /// <summary>
        /// Empty or null input returns an empty dictionary without contacting the repository. A
        /// missing repository returns null instead, so callers must tell null apart from empty.
        /// </summary>
        public async Task<IReadOnlyDictionary<int, IReadOnlyList<GeoZoneViewModel>>> RequestMassGroupGeofencesAsync(
            int[] groupIds)
        {
            if (groupIds == null || groupIds.Length == 0)
            {
                return new Dictionary<int, IReadOnlyList<GeoZoneViewModel>>(0);
            }

            IGeozonesRepository repository = GetRepository();
            if (repository == null)
            {
                return null;
            }

            // Метод _GetMassGroupGeofences_ может перегружать бэкэнд,
            // поэтому метод оборачивается в планировщик асинхронных действий.
            return await ExecuteAsync(() =>
                {
                    // The group ids are sent exactly as passed in, with no deduplication or
                    // filtering.
                    GeofenceDtoDictionary geofenceDictionary =
                        repository.GetMassGroupGeofences(new ObjectIdsRequest(groupIds));
                    if (geofenceDictionary == null || geofenceDictionary.GeofenceByGroups == null)
                    {
                        return new Dictionary<int, IReadOnlyList<GeoZoneViewModel>>(0);
                    }

                    Dictionary<int, IReadOnlyList<GeoZoneViewModel>> result =
                        new Dictionary<int, IReadOnlyList<GeoZoneViewModel>>(geofenceDictionary.GeofenceByGroups.Count);

                    foreach (KeyValuePair<int, GeozoneDto[]> geofenceByGroup in geofenceDictionary.GeofenceByGroups)
                    {
                        // A group that comes back with a null or empty array still gets a key
                        // holding an empty array, so each key in the server dictionary appears in
                        // the result.
                        if (geofenceByGroup.Value == null || geofenceByGroup.Value.Length == 0)
                        {
                            result[geofenceByGroup.Key] = new GeoZoneViewModel[0];
                            continue;
                        }

                        List<GeoZoneViewModel> geoZones = new List<GeoZoneViewModel>(geofenceByGroup.Value.Length);
                        foreach (var zone in geofenceByGroup.Value)
                        {
                            // Null zones are skipped, so a group whose zones are all null maps to
                            // an empty list.
                            if (zone == null)
                            {
                                continue;
                            }

                            geoZones.Add(new GeoZoneViewModel(zone));
                        }

                        result[geofenceByGroup.Key] = geoZones;
                    }

                    return result;
                }
            );
        }

        /// <summary>
        /// The callbackInUiThread flag is handed through to the base helper and defaults to true.
        /// Without a repository, the work delegate yields null.
        /// </summary>
        public void RequestSaveGeoZonesChanges(GeozonesChangesRequest request,
            Action<GeozonesChangesResponse> callback, bool callbackInUiThread = true)
        {
            AsyncMethodExecute(
                () => GetRepository()?.SaveGeozonesChanges(request),
                callback, callbackInUiThread);
        }

        public void RequestAssignScopes(Scout.Plugins.Core.Scopes.ObjectScopesAssignment assignment,
            Action<ObjectOperationResponse> callback)
        {
            // The work delegate yields null when no repository is available.
            AsyncMethodExecute(
                () => GetRepository()?.AssignScopes(assignment),
                callback);
        }

        public void RequestAssignedScopes(int groupId, Action<Scout.Plugins.Core.Scopes.AssignedScopesResponse> callback)
        {
            // The group id is wrapped in an ObjectIdRequest, and the work delegate yields null
            // when there is no repository.
            AsyncMethodExecute(
                () => GetRepository()?.GetAssignedScopes(new ObjectIdRequest(groupId)),
                callback);
        }

        #endregion

        #region Zones

        public void RequestGeoZones(GeozonesRequest geozoneRequest, Action<IEnumerable<GeoZoneViewModel>> callback)
        {
            AsyncMethodExecute(
                () =>
                {
                    GeozoneCollection result = GetRepository()?.GetGeozones(geozoneRequest);
                    if (result == null)
                        return null;
                    // Select is deferred, so view models are created each time the callback
                    // enumerates the sequence, and on whatever thread does the enumerating.
                    return (result.Geozones ?? new GeozoneDto[0]).Select(z => new GeoZoneViewModel(z));
                },
                callback);
        }

        #endregion

        #region ControlSets

        /// <summary>
        /// Обработчик установки места планирования модуля
        /// </summary>
        public event EventHandler<GeoZonesModuleDockingEventArgs> DockingPlaceSet;

        /// <summary>
        /// Обработчик сброса места планирования модуля на указанное из конфигурации
        /// </summary>
        public event EventHandler DockingPlaceReset;

        private void RaiseDockingPlaceSet(GeoZonesModuleDockingEventArgs e)
        {
            // The null-conditional call skips raising the event when nobody is subscribed.
            DockingPlaceSet?.Invoke(this, e);
        }

        private void RaiseDockingPlaceReset()
        {
            DockingPlaceReset?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Устанавливает кастомное место планирования для модуля "Зоны интереса"
        /// </summary>
        /// <param name="customDockingHostId">Уникальный идентификатор места планирования</param>
        /// <param name="place">Название контрола(места планирования) в xaml визарда, в который будет встроен модуль "Зоны интереса"</param>
        public void SetCustomDockingPlace(Guid customDockingHostId, string place)
        {
            // The place is not stored anywhere, so only handlers attached at this moment learn of
            // it.
            RaiseDockingPlaceSet(new GeoZonesModuleDockingEventArgs()
            {
                DockingPlace = place,
                CustomDockingHostId = customDockingHostId
            });
        }

        /// <summary>
        /// Сбрасывает разметку на указанную в конфигурациях GeoZoneControl 
        /// </summary>
        public void ResetCustomDockingPlace()
        {
            // Like the set method, this keeps no state and only notifies the current subscribers.
            RaiseDockingPlaceReset();
        }

        #endregion

        #region LayerIsVisible

        /// <summary>
        /// Аргументы события установки видимости слоя "Зоны интереса"
        /// </summary>
        public class LayerIsVisibleEventArgs : EventArgs
        {
            #region Properties

            /// <summary>
            /// Слой "Зоны интереса" виден.
            /// </summary>
            public bool IsVisible { get; set; }

            #endregion
        }

        #endregion
    }
}
