/*
 * View models for geozone groups and their zones in a WPF client. A GeoZoneGroupViewModel owns an
 * observable list of GeoZoneViewModel items, and each zone points back to its group. The group
 * derives tri-state visibility and geocoding flags from its zones and pushes changes down to them.
 * A stored group starts with a placeholder zone and is filled later, either alone by Load or in a
 * batch by LoadMassAsync. Both fetch on a background thread through GeoZonesModel.Instance, then
 * swap the list on the UI thread while the background thread waits up to 60 seconds, with _loaded
 * and _loading guarded by a per-group lock. GeoZoneViewModel keeps most of its state in a
 * GeozoneArea and converts to and from GeozoneDto.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Media;
using Scout.Infrastructure;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Async;
using Scout.Infrastructure.Logging;
using Scout.Plugins.Core.Client.Properties;
using Scout.Plugins.Core.GeoZones;
using Scout.Plugins.Core.Scopes;

namespace Scout.Plugins.Core.Client.GeoZones
{
    /// <summary>
    /// One geozone group: its identity, its permissions and the list of zones it holds. IsVisible
    /// and UseInGeocoding are aggregates over that list.
    /// </summary>
    public class GeoZoneGroupViewModel : ViewModelBase
    {
        /// <summary>
        /// The Geozones setter raises no change notification, so code that swaps the whole list
        /// raises "Geozones" itself, as Load and LoadMassAsync do.
        /// </summary>
        private ObservableCollection<GeoZoneViewModel> _geozones;
        private int _groupId;
        private int _companyId;
        private string _description;
        private string _name;
        private Color _color;
        /// <summary>
        /// A null in either tri-state field means the zones disagree or the value is not known yet;
        /// the constructor starts both as null.
        /// </summary>
        private bool? _isVisible;
        private bool? _useInGeocoding;
        /// <summary>
        /// Re-entrancy guard for Invalidate: a nested call made while one is already running
        /// returns at once.
        /// </summary>
        private bool _isInvalidating;
        /// <summary>
        /// Only LoadMassAsync sets this to true, while it has claimed the group for a batch fetch.
        /// </summary>
        private bool _loading = false;
        /// <summary>
        /// Set once the zones came from the server, or when the group never needs a fetch (a
        /// name-only group or Id 0). Until then the IsVisible and UseInGeocoding setters ignore
        /// writes.
        /// </summary>
        private bool _loaded = false;
        /// <summary>
        /// Per-group lock that serializes the loaded and loading checks and updates made by Load
        /// and LoadMassAsync.
        /// </summary>
        private readonly object _loadingLocker = new object();

        public ObservableCollection<GeoZoneViewModel> Geozones
        {
            get { return _geozones; }
            set { _geozones = value; }
        }

        /// <summary>
        /// Shared by every constructor: it starts with an empty list and both tri-state flags null.
        /// </summary>
        private GeoZoneGroupViewModel()
        {
            _isVisible = null;
            _useInGeocoding = null;
            Geozones = new ObservableCollection<GeoZoneViewModel>();
        }

        /// <summary>
        /// A group known only by name is marked loaded at once, so the tri-state setters work and
        /// no fetch is attempted; GroupId stays 0, so IsNew is true.
        /// </summary>
        public GeoZoneGroupViewModel(string groupName) : this()
        {
            _name = groupName;
            _loaded = true;
        }

        /// <summary>
        /// Copies the DTO fields. Id 0 means there is nothing stored to fetch, so the group counts
        /// as loaded. When createDummyGeozone is true, the list is filled by CreateDummyGeofences.
        /// </summary>
        public GeoZoneGroupViewModel(GeozoneGroupDto group, bool createDummyGeozone = true) : this()
        {
            if (group == null)
            {
                throw new ArgumentNullException("group");
            }
            _groupId = group.Id;
            _name = group.Name;
            _companyId = group.CompanyId;
            _description = group.Description;
            GeozoneCount = group.GeozoneCount;
            Role = group.Role;
            // Color is set through the property setter, so any zones that match the old color
            // would be recolored, but the list is still empty at this point.
            Color = Color.FromArgb(group.Color.Alpha, group.Color.Red, group.Color.Green, group.Color.Blue);

            if (group.Id == 0)
            {
                _loaded = true;
            }
            if (createDummyGeozone)
            {
                CreateDummyGeofences();
            }
        }

        /// <summary>
        /// With geofences given, no placeholder is made, the group is marked loaded and not
        /// loading, and the given zones become the list as they are. With null it behaves like the
        /// DTO constructor with a placeholder.
        /// </summary>
        public static GeoZoneGroupViewModel Create(GeozoneGroupDto group, IEnumerable<GeoZoneViewModel> geofences = null)
        {
            var result = new GeoZoneGroupViewModel(group, geofences == null);
            if (geofences != null)
            {
                result._loaded = true;
                result._loading = false;
                result._geozones = new ObservableCollection<GeoZoneViewModel>(geofences);
            }
            return result;
        }

        /// <summary>
        /// Reverse of the DTO constructor. GeozoneCount is the stored count, not Geozones.Count, so
        /// a group showing only its placeholder still reports the server's count.
        /// </summary>
        public GeozoneGroupDto GetGroup()
        {
            var result = new GeozoneGroupDto
            {
                Id = GroupId,
                CompanyId = CompanyId,
                Name = Name,
                Description = Description,
                GeozoneCount = GeozoneCount,
                Role = Role,
                Color = new ScoutColor(Color.A, Color.R, Color.G, Color.B)
            };
            return result;
        }

        /// <summary>
        /// A stored group (GroupId &gt; 0) gets one placeholder zone of the default GeozoneType,
        /// named with the Geozone_LoadingGeozoneName resource. Load later fills that object in
        /// place at index 0. For GroupId &lt;= 0 the list is empty.
        /// </summary>
        private void CreateDummyGeofences()
        {
            var geozones = new List<GeoZoneViewModel>();
            if (GroupId > 0)
            {
                geozones.Add(new GeoZoneViewModel(default(GeozoneType), Resources.Geozone_LoadingGeozoneName) { GeoZoneGroup = this });
            }
            Geozones = new ObservableCollection<GeoZoneViewModel>(geozones);
        }

        public int GroupId
        {
            get { return _groupId; }
            set
            {
                _groupId = value;
                RaisePropertyChanged("GroupId");
            }
        }

        public int CompanyId
        {
            get { return _companyId; }
            set
            {
                _companyId = value;
                RaisePropertyChanged("CompanyId");
            }
        }

        /// <summary>
        /// A zero or negative id means the group has not been stored yet.
        /// </summary>
        private bool IsNew
        {
            get { return GroupId <= 0; }
        }

        public string Description
        {
            get { return _description; }
            set
            {
                if (_description == value) return;
                _description = value;
                IsChanged = true;
                RaisePropertyChanged("Description");
            }
        }

        public string Name
        {
            get { return _name; }
            set
            {
                if (_name == value) return;
                _name = value;
                IsChanged = true;
                RaisePropertyChanged("Name");
            }
        }

        public int GeozoneCount { get; set; }
        public PositionRole Role { get; set; }

        /// <summary>
        /// The four Can* properties share one rule: a new group allows everything; otherwise Role
        /// must be at least EditByUser in PositionRole's ordering.
        /// </summary>
        public bool CanEditComment
        {
            get { return IsNew || Role >= PositionRole.EditByUser; }
        }

        public bool CanEdit
        {
            get { return IsNew || Role >= PositionRole.EditByUser; }
        }

        public bool CanDelete
        {
            get { return IsNew || Role >= PositionRole.EditByUser; }
        }

        public bool CanAddZone
        {
            get { return IsNew || Role >= PositionRole.EditByUser; }
        }

        public Color Color
        {
            get { return _color; }
            set
            {
                // Unchanged values return early, so no change flag is set and zones are not
                // touched.
                if (_color == value) return;
                Color oldColor = _color;
                _color = value;
                IsChanged = true;
                RaisePropertyChanged("Color");
                // Only zones still showing the group's previous color follow the change. For
                // example, if the group is red and its zones are red and blue, setting green makes
                // the red zone green and leaves the blue zone blue.
                foreach (GeoZoneViewModel geoZone in Geozones.Where((zone) => (zone.Color == oldColor)))
                {
                    geoZone.Color = value;
                }
            }
        }

        public bool? IsVisible
        {
            get { return _isVisible; }
            set
            {
                // Writes before loading are dropped, so the placeholder zone is not changed.
                if (!_loaded)
                    return;
                _isVisible = value;
                RaisePropertyChanged("IsVisible");
                // Null means the zones are mixed; it is stored but not pushed down. True or false
                // is copied to every zone.
                if (value != null)
                {
                    foreach (GeoZoneViewModel geoZone in Geozones)
                    {
                        geoZone.IsVisible = (bool)value;
                    }
                }
            }
        }

        public bool? UseInGeocoding
        {
            get { return _useInGeocoding; }
            set
            {
                // Same rules as IsVisible: dropped until loaded, and only a non-null value is
                // pushed to the zones.
                if (!_loaded)
                    return;
                _useInGeocoding = value;
                RaisePropertyChanged("UseInGeocoding");
                if (value != null)
                {
                    foreach (GeoZoneViewModel geoZone in Geozones)
                    {
                        geoZone.UseInGeocoding = (bool)value;
                    }
                }
            }
        }

        public void AddGeoZone(GeoZoneViewModel geoZone)
        {
            // The back link is set before the duplicate check, so a zone already in the list is
            // still re-linked to this group; only a new zone gets the group id, a unique name and
            // the list insertion.
            geoZone.GeoZoneGroup = this;
            if (Geozones.Contains(geoZone))
                return;
            geoZone.GroupId = GroupId;

            UpdateGeoZoneName(geoZone);

            Geozones.Add(geoZone);
            // Recomputes the tri-state flags now that the zone set has changed.
            Invalidate();
        }

        /// <summary>
        /// The zone's own name is left out of the taken set, so the zone never collides with
        /// itself; GeoZoneNameGenerator builds the result from the current name and the names taken
        /// by the other zones.
        /// </summary>
        private void UpdateGeoZoneName(GeoZoneViewModel geoZone)
        {
            if (geoZone == null)
                return;

            var geoZonesNames = new HashSet<string>(Geozones.Where((gz) => gz != geoZone).Select((gz) => gz.Name));
            geoZone.Name = GeoZoneNameGenerator.GenerateZoneName(geoZone.Name, geoZonesNames);
        }

        /// <summary>
        /// Recomputes the tri-state flags from the zones and optionally renames contextGeoZone so
        /// its name is unique in the group.
        /// </summary>
        public void Invalidate(GeoZoneViewModel contextGeoZone = null)
        {
            if (_isInvalidating)
                return;
            _isInvalidating = true;
            if (Geozones.Count > 0)
            {
                _isVisible = null;
                // For a non-empty list at most one of these two checks passes. For example,
                // visible, hidden and visible zones leave _isVisible null.
                if (Geozones.All((g) => g.IsVisible))
                {
                    _isVisible = true;
                }
                if (Geozones.All((g) => !g.IsVisible))
                {
                    _isVisible = false;
                }
                RaisePropertyChanged("IsVisible");

                // UseInGeocoding takes the first zone's value, and the loop turns it to null as
                // soon as any zone differs. For example, true, true, false gives null.
                var geoZone = Geozones.FirstOrDefault();
                if (geoZone != null)
                {
                    _useInGeocoding = geoZone.UseInGeocoding;
                }

                foreach (GeoZoneViewModel zone in Geozones)
                {
                    if (zone.UseInGeocoding != _useInGeocoding)
                    {
                        _useInGeocoding = null;
                        break;
                    }
                }
                RaisePropertyChanged("UseInGeocoding");
            }
            else
            {
                // An empty list goes through the public setters, which return without effect while
                // _loaded is false and push nothing, since there are no zones.
                IsVisible = false;
                UseInGeocoding = false;
            }
            if (contextGeoZone != null)
            {
                UpdateGeoZoneName(contextGeoZone);
            }
            // Raised again after both branches, so listeners always get both notifications,
            // whichever branch ran.
            RaisePropertyChanged("IsVisible");
            RaisePropertyChanged("UseInGeocoding");
            _isInvalidating = false;
        }

        /// <summary>
        /// True only while LoadMassAsync holds its claim on this group.
        /// </summary>
        public bool Loadding
        {
            get { return _loading; }
        }

        /// <summary>
        /// A public setter: setting false lets Load fetch again, and setting true makes both
        /// loaders skip the group.
        /// </summary>
        public bool Loaded
        {
            get { return _loaded; }
            set { _loaded = value; }
        }

        /// <summary>
        /// Runs on a pool thread. The loaded check is repeated under _loadingLocker so that
        /// concurrent callers fetch only once. The fetch blocks on RequestGroupGeoZones, the merge
        /// runs on the UI thread, and this thread keeps the lock while it waits up to 60 seconds
        /// for the merge.
        /// </summary>
        public Task Load(IDictionary<int, GeoZoneViewModel> existGeoZones = null)
        {
            return Task.Factory.StartNew(() =>
            {
                if (_loaded || Geozones == null)
                    return;

                lock (_loadingLocker)
                {
                    if (_loaded || Geozones == null)
                        return;

                    var task = GeoZonesModel.Instance.RequestGroupGeoZones(GroupId, false);
                    task.Wait();
                    var zones = task.Result;
                    // Signalled in the finally of the UI action, so the waiting thread resumes
                    // after either success or failure.
                    var waiter = new System.Threading.ManualResetEvent(false);
                    ThreadExtensions.BeginInvokeInUiThread(() =>
                    {
                        try
                        {
                            // A null response is treated as an empty one, so the group ends loaded
                            // with no zones.
                            if (zones == null)
                                zones = new GeoZoneViewModel[0];

                            var newGeozones = new List<GeoZoneViewModel>();

                            for (int i = 0; i < zones.Length; i++)
                            {
                                var serverZone = zones[i];
                                // Null entries are skipped, but the index i still advances, so
                                // reuse of the existing list items follows the server positions.
                                if (serverZone == null)
                                {
                                    continue;
                                }

                                GeoZoneViewModel clientZone = null;

                                if (existGeoZones != null)
                                {
                                    // existGeoZones is keyed by server GeozoneId. A match reuses
                                    // the caller's zone object instead of the server instance.
                                    existGeoZones.TryGetValue(serverZone.GeozoneId, out clientZone);
                                }

                                // Setting GeoZoneGroup also copies this group's id into the zone
                                // and raises its color notifications.
                                if (clientZone != null)
                                {
                                    clientZone.GeoZoneGroup = this;
                                }
                                else
                                {
                                    serverZone.GeoZoneGroup = this;
                                }
                                // Positions covered by the current list reuse the object already
                                // there, usually the placeholder. For example, one placeholder and
                                // three new server zones give the placeholder filled from zone 0
                                // plus server instances for zones 1 and 2.
                                if (i < Geozones.Count)
                                {
                                    if (clientZone == null)
                                    {
                                        var dummyZone = Geozones[i];
                                        // The placeholder takes the server zone's data and its
                                        // ClientId, so the object kept in the list carries the
                                        // server instance's client id.
                                        dummyZone.SetGeozone(serverZone.GetGeozone());
                                        dummyZone.ClientId = serverZone.ClientId;
                                        newGeozones.Add(dummyZone);
                                    }
                                    else
                                    {
                                        newGeozones.Add(clientZone);
                                    }
                                }
                                else
                                {
                                    newGeozones.Add(clientZone ?? serverZone);
                                }
                            }

                            Geozones = new ObservableCollection<GeoZoneViewModel>(newGeozones);

                            // The count includes any null entries that were skipped above.
                            GeozoneCount = zones.Length;

                            RaisePropertyChanged("GeozoneCount");
                            RaisePropertyChanged("Geozones");

                            // Invalidate runs before _loaded becomes true, so for an empty result
                            // its setter calls return early.
                            Invalidate();
                            _loaded = true;
                            _loading = false;
                        }
                        catch (Exception ex)
                        {
                            // On failure the group stays unloaded, so a later Load call tries
                            // again.
                            _loading = false;
                            LogManager.ExceptionLog.ErrorException(ex);
                        }
                        finally
                        {
                            waiter.Set();
                        }
                    });
                    // After 60 seconds the wait ends even if the UI action has not run; the task
                    // then finishes and releases the lock.
                    waiter.WaitOne(TimeSpan.FromSeconds(60));
                }
            });
        }

        /// <summary>
        /// Batch load in three steps. First it claims each eligible group by setting _loading under
        /// its lock. Then it makes one request for all claimed ids and waits for it with the token.
        /// Finally it swaps the lists on the UI thread. The finally block always releases the
        /// claims and marks a group loaded only after a full pass that filled it.
        /// </summary>
        public static async Task LoadMassAsync(
            IReadOnlyDictionary<int, GeoZoneGroupViewModel> groups,
            System.Threading.CancellationToken cancellationToken)
        {
            if (groups == null || groups.Count == 0)
                return;

            await Task.Factory.StartNew(() =>
            {
                try
                {
                    if (cancellationToken.IsCancellationRequested)
                        return;

                    var groupsToLoad = new List<int>(groups.Count);
                    var filledGroups = new HashSet<int>();
                    bool loadSucceeded = false;
                    try
                    {
                        foreach (var groupPair in groups)
                        {
                            var group = groupPair.Value;
                            if (group == null)
                                continue;
                            // Entries whose key differs from the group's own id are skipped, so
                            // the later groups[groupId] lookups by key reach exactly the claimed
                            // groups.
                            if (group.GroupId != groupPair.Key)
                                continue;
                            if (group.Loaded || group.Loadding)
                                continue;
                            if (group._geozones == null)
                                continue;
                            lock (group._loadingLocker)
                            {
                                // Rechecked under the lock, so a group that Load or another batch
                                // finished or claimed in the meantime is not claimed twice.
                                if (group.Loaded|| group.Loadding)
                                    continue;
                                if (group._geozones == null)
                                    continue;
                                group._loading = true;
                            }
                            groupsToLoad.Add(groupPair.Key);
                        }

                        if (cancellationToken.IsCancellationRequested)
                            return;

                        if (groupsToLoad.Count == 0)
                            return;

                        var loadTask = GeoZonesModel.Instance.RequestMassGroupGeofencesAsync(groupsToLoad.ToArray());
                        // Cancellation makes Wait throw OperationCanceledException. The finally
                        // below releases the claims, and the outer catch swallows the exception. A
                        // faulted request instead reaches ExceptionPolicy after the same finally.
                        loadTask.Wait(cancellationToken);
                        var groupGeofences = loadTask.Result;
                        // An empty or null result returns before loadSucceeded is set, so every
                        // claimed group is released unloaded and can be fetched again.
                        if (groupGeofences == null || groupGeofences.Count == 0)
                            return;

                        var waiter = new System.Threading.ManualResetEvent(false);
                        ThreadExtensions.BeginInvokeInUiThread(() =>
                        {
                            try
                            {
                                foreach (var record in groupGeofences)
                                {
                                    GeoZoneGroupViewModel group;
                                    // Records with a null list, or with an id missing from the
                                    // dictionary, are skipped; their groups never enter
                                    // filledGroups and so stay unloaded.
                                    if (record.Value == null)
                                        continue;
                                    if (!groups.TryGetValue(record.Key, out group))
                                        continue;

                                    // The list is replaced on the UI thread, and each server
                                    // instance is linked back to its group.
                                    foreach (var zone in record.Value)
                                    {
                                        if (zone != null)
                                            zone.GeoZoneGroup = group;
                                    }
                                    // Unlike Load, nothing is merged: the server instances replace
                                    // the whole list, placeholder included.
                                    group._geozones = new ObservableCollection<GeoZoneViewModel>(record.Value);
                                    group.GeozoneCount = record.Value.Count;
                                    group.RaisePropertyChanged(nameof(GeoZoneGroupViewModel.Geozones));
                                    group.RaisePropertyChanged(nameof(GeoZoneGroupViewModel.GeozoneCount));
                                    // The set is written here on the UI thread and read in the
                                    // finally on the background thread, so both sides take its
                                    // lock.
                                    lock (filledGroups)
                                    {
                                        filledGroups.Add(record.Key);
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                LogManager.ExceptionLog.ErrorException(ex);
                            }
                            finally
                            {
                                waiter.Set();
                            }
                        });
                        // If the 60-second wait times out, loadSucceeded is still set, and only
                        // groups the UI pass had already recorded are marked loaded.
                        waiter.WaitOne(TimeSpan.FromSeconds(60));

                        loadSucceeded = true;
                    }
                    finally
                    {
                        // Runs on success, failure and cancellation alike; only a full pass marks
                        // groups loaded, and only those whose zones the response filled.
                        foreach (var groupId in groupsToLoad)
                        {
                            // Indexing cannot miss, because every id in groupsToLoad was taken
                            // from this dictionary's keys.
                            var loadedGroup = groups[groupId];
                            lock (loadedGroup._loadingLocker)
                            {
                                loadedGroup._loading = false;
                                bool filled;
                                lock (filledGroups)
                                {
                                    filled = filledGroups.Contains(groupId);
                                }
                                // Example: ids 3 and 7 are claimed and the response holds only 3.
                                // Both are released; only 3 becomes loaded, and 7 can be fetched
                                // again.
                                if (loadSucceeded && filled)
                                {
                                    loadedGroup._loaded = true;
                                }
                            }
                        }
                    }

                }
                catch(OperationCanceledException)
                {

                }
                catch (Exception ex)
                {
                    // Any error other than cancellation goes to the application's exception policy
                    // instead of faulting the returned task.
                    Scout.Infrastructure.ExceptionPolicy.Instance.HandleException(ex);
                }
            });
        }

        /// <summary>
        /// Removing a zone that is not in the list does nothing to the list, but the flags are
        /// recomputed anyway. The removed zone keeps its GeoZoneGroup link.
        /// </summary>
        public void RemoveGeoZone(GeoZoneViewModel geoZone)
        {
            Geozones.Remove(geoZone);
            Invalidate();
        }

        public int[] AssignedScopes { get; set; }

        /// <summary>
        /// A shallow copy: the clone shares the same Geozones collection and lock object, and the
        /// zones still point to the original group.
        /// </summary>
        public new GeoZoneGroupViewModel Clone()
        {
            var clone = (GeoZoneGroupViewModel)MemberwiseClone();
            return clone;
        }
    }

    /// <summary>
    /// Holds the groups offered to the user and whether new groups may be added.
    /// </summary>
    public class GeoZonesCollectionViewModel : ViewModelBase
    {
        public bool CanAddGroups { get; private set; }

        public GeoZoneGroupViewModel[] Groups { get; private set; }

        public GeoZonesCollectionViewModel(bool canAddGroups, GeoZoneGroupViewModel[] groups)
        {
            CanAddGroups = canAddGroups;
            Groups = groups;
        }

        /// <summary>
        /// A null collection gives no add permission and no groups. Null entries are dropped, and
        /// each remaining group is built with a placeholder zone.
        /// </summary>
        public GeoZonesCollectionViewModel(GeozoneGroupCollection collection)
        {
            CanAddGroups = collection != null && collection.CanAddGroups;
            Groups = collection != null && collection.Groups != null
                        ? collection.Groups.Where((group) => group != null).Select(
                            (group) => new GeoZoneGroupViewModel(group)).ToArray()
                        : new GeoZoneGroupViewModel[0];
        }
    }

    /// <summary>
    /// One zone. Name, description, thickness, visibility, color, locations and the outer rectangle
    /// live in _area; the other fields are kept here.
    /// </summary>
    public class GeoZoneViewModel : ViewModelBase
    {
        private GeozoneType _geozoneType;
        private int _geozoneId;
        private Guid _clientId;
        private string _address;
        private GeoZoneBorderStyle _borderStyle;
        private int _groupId;
        private GeoZoneGroupViewModel _geoZoneGroup;
        private Color _color;
        private bool _useInGeocoding;
        private GeozoneArea _area;
        /// <summary>
        /// Defaults to 10 seconds. It is not part of the DTO made by GetGeozone.
        /// </summary>
        private TimeSpan _minimalTimeInZone = TimeSpan.FromSeconds(10);

        /// <summary>
        /// Every instance gets a fresh ClientId, which identifies it even before it has a server
        /// id.
        /// </summary>
        private GeoZoneViewModel()
        {
            ClientId = Guid.NewGuid();
            _borderStyle = GeoZoneBorderStyle.Default;
        }

        /// <summary>
        /// _area must exist before Name is set, since Name reads and writes through it.
        /// </summary>
        public GeoZoneViewModel(GeozoneType geozoneType, string geozoneName)
            : this()
        {
            _area = new GeozoneArea(geozoneType);
            Name = geozoneName;
            GeozoneType = geozoneType;
        }

        /// <summary>
        /// _area is null until SetGeozone builds it from the DTO; a null DTO throws
        /// ArgumentNullException there.
        /// </summary>
        public GeoZoneViewModel(GeozoneDto geozone)
            : this()
        {
            SetGeozone(geozone);
        }
        public GeozoneType GeozoneType
        {
            get { return _geozoneType; }
            set
            {
                _geozoneType = value;
                RaisePropertyChanged("GeozoneType");
            }
        }
        
        public int GeozoneId
        {
            get { return _geozoneId; }
            set
            {
                _geozoneId = value;
                RaisePropertyChanged("Id");
            }
        }

        public Guid ClientId
        {
            get { return _clientId; }
            set
            {
                _clientId = value;
                RaisePropertyChanged("ClientId");
            }
        }
        
        public string Name
        {
            get { return _area.Name; }
            set
            {
                // Equal values return early, so IsChanged is not set and no notification is
                // raised.
                if (Name == value) return;
                _area.Name = value;
                IsChanged = true;
                RaisePropertyChanged("Name");
            }
        }
        public string Description
        {
            get { return _area.Description; }
            set
            {
                if (Description == value) return;
                _area.Description = value;
                IsChanged = true;
                RaisePropertyChanged("Description");
            }
        }
        
        public string Address
        {
            get { return _address; }
            set
            {
                _address = value;
                RaisePropertyChanged("Address");
            }
        }

        public double? Thickness
        {
            get { return _area.Thickness; }
            set
            {
                // Besides its own notification, a change raises OuterRect and DrawingLocations, so
                // shapes bound to them re-read their geometry.
                if (Thickness == value) return;
                _area.Thickness = value;
                IsChanged = true;
                RaisePropertyChanged("Thickness");
                RaisePointsChanged();
            }
        }

        /// <summary>
        /// ThicknessMin and ThicknessMax read and write the same _area.Thickness as Thickness; only
        /// the notified property name differs.
        /// </summary>
        public double? ThicknessMin
        {
            get { return _area.Thickness; }
            set
            {
                if (Thickness == value) return;
                _area.Thickness = value;
                IsChanged = true;
                RaisePropertyChanged("ThicknessMin");
                RaisePointsChanged();
            }
        }

        public double? ThicknessMax
        {
            get { return _area.Thickness; }
            set
            {
                if (Thickness == value) return;
                _area.Thickness = value;
                IsChanged = true;
                RaisePropertyChanged("ThicknessMax");
                RaisePointsChanged();
            }
        }

        /// <summary>
        /// Replaces the outer rectangle and notifies both stored corners plus the point properties.
        /// </summary>
        public void SetArea(Scout.Infrastructure.Geo.Area area)
        {
            _area.OuterArea = area;
            IsChanged = true;

            RaisePropertyChanged("SouthEast");
            RaisePropertyChanged("NorthWest");
            RaisePointsChanged();
        }

        /// <summary>
        /// A missing OuterArea reads as a default Area.
        /// </summary>
        public Scout.Infrastructure.Geo.Location NorthWest
        {
            get { return new Scout.Infrastructure.Geo.Location((OuterArea ?? new Scout.Infrastructure.Geo.Area()).NorthLatitude, (_area.OuterArea ?? new Scout.Infrastructure.Geo.Area()).WestLongitude); }
            set
            {
                var outerArea = _area.OuterArea ?? new Scout.Infrastructure.Geo.Area();
                // The south-east corner is kept. For example, north 10, west 20, south 5 and east
                // 30, with NorthWest set to (12, 18), gives Area(12, 18, 5, 30).
                _area.OuterArea = new Scout.Infrastructure.Geo.Area(value.Latitude, value.Longitude, outerArea.SouthLatitude, outerArea.EastLongitude);
                IsChanged = true;
                RaisePropertyChanged("NorthWest");
                RaisePointsChanged();
            }
        }

        public Scout.Infrastructure.Geo.Location SouthEast
        {
            get { return new Scout.Infrastructure.Geo.Location((OuterArea ?? new Scout.Infrastructure.Geo.Area()).SouthLatitude, (OuterArea ?? new Scout.Infrastructure.Geo.Area()).EastLongitude); }
            set
            {
                var outerArea = OuterArea ?? new Scout.Infrastructure.Geo.Area();
                // The mirror of the NorthWest setter: the north-west corner is kept, and the south
                // latitude and east longitude come from the value.
                _area.OuterArea = new Scout.Infrastructure.Geo.Area(outerArea.NorthLatitude, outerArea.WestLongitude, value.Latitude, value.Longitude);
                IsChanged = true;
                RaisePropertyChanged("SouthEast");
                RaisePointsChanged();
            }
        }

        /// <summary>
        /// NorthEast and SouthWest are read-only and derived from the same outer rectangle.
        /// </summary>
        public Scout.Infrastructure.Geo.Location NorthEast
        {
            get { return new Scout.Infrastructure.Geo.Location((OuterArea ?? new Scout.Infrastructure.Geo.Area()).NorthLatitude, (OuterArea ?? new Scout.Infrastructure.Geo.Area()).EastLongitude); }
        }

        public Scout.Infrastructure.Geo.Location SouthWest
        {
            get { return new Scout.Infrastructure.Geo.Location((OuterArea ?? new Scout.Infrastructure.Geo.Area()).SouthLatitude, (OuterArea ?? new Scout.Infrastructure.Geo.Area()).WestLongitude); }
        }

        public GeoZoneBorderStyle BorderStyle
        {
            get { return _borderStyle; }
            set
            {
                _borderStyle = value;
                RaisePropertyChanged("BorderStyle");
            }
        }

        public bool IsVisible
        {
            get { return _area.IsVisible; }
            set
            {
                if (_area.IsVisible == value) return;
                _area.IsVisible = value;
                IsChanged = true;
                RaisePropertyChanged("IsVisible");
            }
        }

        public int GroupId
        {
            get { return _groupId; }
            set
            {
                _groupId = value;
                IsChanged = true;
                RaisePropertyChanged("GroupId");
            }
        }

        public GeoZoneGroupViewModel GeoZoneGroup
        {
            get { return _geoZoneGroup; }
            // Linking copies the group's id into GroupId, which also sets IsChanged; unlinking
            // resets GroupId to 0.
            set
            {
                _geoZoneGroup = value;
                if (_geoZoneGroup != null)
                {
                    RaiseColorChanged();
                    GroupId = value.GroupId;
                }
                else
                {
                    GroupId = 0;
                }
                RaisePropertyChanged("GeoZoneGroup");
            }
        }

        /// <summary>
        /// A relative resource image for each known type; any other type gives null.
        /// </summary>
        public Uri Icon
        {
            get
            {
                switch (GeozoneType)
                {
                    case GeozoneType.Rectangle:
                        return new Uri("/Scout.Plugins.Core.Client;component/Images/GeoZones/Rectangle_16.png", UriKind.Relative);
                    case GeozoneType.Ellipse:
                        return new Uri("/Scout.Plugins.Core.Client;component/Images/GeoZones/Ellipse_16.png", UriKind.Relative);
                    case GeozoneType.Polygon:
                        return new Uri("/Scout.Plugins.Core.Client;component/Images/GeoZones/Polygon_16.png", UriKind.Relative);
                    case GeozoneType.Corridor:
                        return new Uri("/Scout.Plugins.Core.Client;component/Images/GeoZones/corridor_16.png", UriKind.Relative);
                    case GeozoneType.Poi:
                        return new Uri("/Scout.Plugins.Core.Client;component/Images/GeoZones/poi_16.png", UriKind.Relative);
                    default:
                        return null;
                }
            }
        }

        public Color Color
        {
            get
            {
                return _color;
            }
            set
            {
                // The color is kept both here and in _area as a ScoutColor. An equal value returns
                // early, without setting IsChanged or raising notifications.
                if (_color == value)
                    return;
                _color = value;
                var scoutColor = new ScoutColor(value.A, value.R, value.G, value.B);
                _area.Color = scoutColor;
                IsChanged = true;
                RaiseColorChanged();
            }
        }

        public System.Windows.Media.Brush Brush
        {
            get
            {
                return new System.Windows.Media.SolidColorBrush(Color);
            }
        }

        /// <summary>
        /// Contrast color: white only when red, green and blue are all below 150, otherwise black;
        /// alpha is ignored. For example, (20, 40, 60) gives white, and (100, 100, 200) gives
        /// black.
        /// </summary>
        public Color NegativeColor
        {
            get
            {
                if (Color.R < 150 && Color.G < 150 && Color.B < 150)
                {
                    return Colors.White;
                }
                return Colors.Black;
            }
        }

        public System.Windows.Media.Brush NegativeBrush
        {
            get { return new System.Windows.Media.SolidColorBrush(NegativeColor); }
        }

        public bool UseInGeocoding
        {
            get { return _useInGeocoding; }
            set
            {
                if (_useInGeocoding == value)
                    return;
                _useInGeocoding = value;
                IsChanged = true;
                RaisePropertyChanged("UseInGeocoding");
            }
        }

        public Scout.Infrastructure.Geo.Location[] Locations
        {
            get { return _area.Locations; }
            set
            {
                // Null is stored as an empty array, so readers of Locations get an array.
                _area.Locations = value ?? new Scout.Infrastructure.Geo.Location[0];
                IsChanged = true;
                RaisePropertyChanged("Locations");
                RaisePointsChanged();
            }
        }

        public Scout.Infrastructure.Geo.Location[] DrawingLocations
        {
            get { return _area.DrawingLocations; }
        }
        
        public Scout.Infrastructure.Geo.Area? OuterArea
        {
            get { return _area.OuterArea; }
        }

        public TimeSpan MinimalTimeInZone
        {
            get { return _minimalTimeInZone; }
            set
            {
                _minimalTimeInZone = value;
                RaisePropertyChanged("MinimalTimeInZone");
            }
        }
        private void RaisePointsChanged()
        {
            RaisePropertyChanged("OuterRect");
            RaisePropertyChanged("DrawingLocations");
        }

        public bool Contains(Scout.Infrastructure.Geo.Location location)
        {
            // Without an area the zone contains nothing.
            return _area != null && _area.Contains(location);
        }

        public void SetGeozone(GeozoneDto geozone)
        {
            if (geozone == null)
                throw new ArgumentNullException("geozone");
            // _area is rebuilt first, so name, description, thickness, visibility and locations
            // come straight from the DTO. The remaining fields go through their setters, which
            // raise notifications and may set IsChanged.
            _area = new GeozoneArea(geozone);
            GeozoneId = geozone.Id;
            GroupId = geozone.GroupId;
            GeozoneType = geozone.Type;
            UseInGeocoding = geozone.UseInGeocoding;
            Color = Color.FromArgb(geozone.Color.Alpha, geozone.Color.Red, geozone.Color.Green, geozone.Color.Blue);
            Address = geozone.Address;
            RaisePointsChanged();
        }

        public GeozoneDto GetGeozone()
        {
            // Mirrors SetGeozone. ClientId, BorderStyle and MinimalTimeInZone are not carried in
            // the DTO.
            var result = new GeozoneDto
            {
                Id = GeozoneId,
                GroupId = GroupId,
                Type = GeozoneType,
                Name = Name,
                Locations = Locations,
                Thickness = Thickness,
                IsVisible = IsVisible,
                UseInGeocoding = UseInGeocoding,
                OuterArea = OuterArea,
                Color = new ScoutColor(Color.A, Color.R, Color.G, Color.B),
                Description = _area.Description,
                Address = Address
            };

            return result;
        }

        /// <summary>
        /// Brush, NegativeColor and NegativeBrush are all derived from Color, so they are raised
        /// together. The GeoZoneGroup setter calls this when the zone is linked to a group.
        /// </summary>
        public void RaiseColorChanged()
        {
            RaisePropertyChanged("Color");
            RaisePropertyChanged("Brush");
            RaisePropertyChanged("NegativeColor");
            RaisePropertyChanged("NegativeBrush");
        }

    }
}
