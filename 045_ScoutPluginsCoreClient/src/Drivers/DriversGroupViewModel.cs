/*
 * Holds a drivers group DTO with an observable list of driver view models. The list starts from
 * given drivers or, when none are given, from DriversCount placeholder drivers with a default
 * name. Loading replaces the placeholders with server data, either for many groups in one request
 * through LoadMassAsync or for one group through Load with a callback. Loadding and Loaded form a
 * guard shared by both paths: each checks them, then rechecks and sets Loadding under
 * _loadingLocker, so two loads do not claim the same group at once. Role decides the edit and
 * delete permissions.
 */
using Scout.Infrastructure;
using Scout.Infrastructure.Client;
using Scout.Plugins.Core.Client.Properties;
using Scout.Plugins.Core.Drivers;
using Scout.Plugins.Core.Scopes;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Scout.Plugins.Core.Client.Drivers
{
    public class DriversGroupViewModel : ViewModelBase
    {
        /// <summary>
        /// The DTO is written through directly: the Id, Name, Description and DriversCount setters
        /// change this same object.
        /// </summary>
        private readonly DriversGroupDto _group;

        private bool _isExpanded;

        /// <summary>
        /// Guards the check-and-set of Loadding in both load paths. It is held per group, so loads
        /// of different groups do not block each other.
        /// </summary>
        private readonly object _loadingLocker = new object();

        #region public properties

        public ObservableCollection<DriverViewModel> Drivers { get; private set; }

        #endregion

        #region construction

        public DriversGroupViewModel(DriversGroupDto group, IEnumerable<DriverViewModel> drivers = null)
        {
            _group = group;

            // Given drivers mark the group as loaded, so Load and LoadMassAsync skip it.
            if (drivers != null)
            {
                Loadding = false;
                Loaded = true;
                Drivers = new ObservableCollection<DriverViewModel>(drivers);
            }
            else
            {
                Loadding = false;
                Loaded = false;

                // Without drivers the list holds placeholders until a load replaces them.
                Drivers = CreateDrivers();
            }
        }

        #endregion

        #region private methods

        /// <summary>
        /// Each placeholder is a new DTO with the default unit name, linked back to this group. A
        /// count of 3 gives three entries, and a count of zero or less gives an empty list.
        /// </summary>
        private ObservableCollection<DriverViewModel> CreateDrivers()
        {
            List<DriverViewModel> list = new List<DriverViewModel>();

            for (int i = 0; i < DriversCount; i++)
            {
                DriverDto dto = new DriverDto { LastName = Resources.UnitViewModel_DefaultUnitName };
                list.Add(new DriverViewModel(dto) { DriversGroup = this });
            }

            return new ObservableCollection<DriverViewModel>(list);
        }

        #endregion

        #region public properties

        public bool Loadding { get; private set; }

        public bool Loaded { get; set; }

        public bool IsExpanded
        {
            get { return _isExpanded; }

            set
            {
                _isExpanded = value;
                RaisePropertyChanged("IsExpanded");
            }
        }

        public DriversGroupDto Group
        {
            get { return _group; }
        }

        public int Id
        {
            get { return _group.Id; }

            set
            {
                _group.Id = value;
                RaisePropertyChanged("Id");
            }
        }

        /// <summary>
        /// An Id of zero or below marks a group not yet saved, so Id 0 gives true.
        /// </summary>
        public bool IsNew
        {
            get { return Id <= 0; }
        }

        public string Description
        {
            get { return _group.Description; }

            set
            {
                _group.Description = value;
                IsChanged = true;
                RaisePropertyChanged("Description");
            }
        }

        public string Name
        {
            get { return _group.Name; }

            set
            {
                _group.Name = value;
                IsChanged = true;
                RaisePropertyChanged("Name");
            }
        }

        /// <summary>
        /// The setter writes the DTO only and raises no change notice, so the load paths raise
        /// DriversCount themselves.
        /// </summary>
        public int DriversCount
        {
            get { return Group.DriversCount; }
            set { Group.DriversCount = value; }
        }

        public PositionRole Role
        {
            get { return Group.Role; }
        }

        /// <summary>
        /// Permissions compare Role by enum order. Editing and adding drivers need at least Editor;
        /// deleting the group and removing drivers need at least Delete.
        /// </summary>
        public bool CanEdit
        {
            get { return Role >= PositionRole.Editor; }
        }

        public bool CanDelete
        {
            get { return Role >= PositionRole.Delete; }
        }

        public bool CanAddDriver
        {
            get { return Role >= PositionRole.Editor; }
        }

        public bool CanRemoveDriver
        {
            get { return Role >= PositionRole.Delete; }
        }

        #endregion

        #region public methods

        /// <summary>
        /// The group link is set even when the driver is already listed. Only a new driver gets
        /// this group's Id and is appended, so a duplicate is never added twice.
        /// </summary>
        public void AddDrivers(DriverViewModel driver)
        {
            driver.DriversGroup = this;

            if (Drivers.Contains(driver))
                return;

            driver.GroupId = Group.Id;
            Drivers.Add(driver);
        }

        public bool RemoveDriver(DriverViewModel driver)
        {
            return Drivers.Remove(driver);
        }

        #endregion

        #region static methods

        /// <summary>
        /// Loads drivers for many groups with one request on a background task. A group is skipped
        /// when it is null, its Id differs from its dictionary key, it is loaded or loading, or it
        /// has no list. Each remaining group is claimed and its key recorded.
        /// </summary>
        public static Task LoadMassAsync(IReadOnlyDictionary<int, DriversGroupViewModel> groups, CancellationToken cancellationToken)
        {
            return Task.Factory.StartNew(() =>
            {
                if (groups == null || groups.Count == 0) return;

                try
                {
                    if (cancellationToken.IsCancellationRequested) return;

                    var groupIds = new List<int>(groups.Count);
                    var filledGroupIds = new HashSet<int>();
                    bool success = false;

                    try
                    {
                        foreach (var idGroupPair in groups)
                        {
                            var group = idGroupPair.Value;
                            // This unlocked test skips obvious cases cheaply. It is repeated under
                            // the lock because another load may claim the group in between.
                            if (group == null || group.Id != idGroupPair.Key || group.Loaded || group.Loadding || group.Drivers == null)
                                continue;

                            lock (group._loadingLocker)
                            {
                                if (group.Loaded || group.Loadding || group.Drivers == null)
                                    continue;

                                group.Loadding = true;
                            }

                            groupIds.Add(idGroupPair.Key);
                        }

                        if (cancellationToken.IsCancellationRequested) return;

                        if (groupIds.Count == 0)
                            return;

                        var task = DriversModel.Instance.RequestMassGroupEmployeesAsync(groupIds.ToArray());
                        // Waiting with the token lets cancellation end the wait by throwing
                        // OperationCanceledException, which the outer catch ignores; other
                        // exceptions go to ExceptionPolicy.
                        task.Wait(cancellationToken);

                        var groupDrivers = task.Result;
                        if (groupDrivers == null || groupDrivers.Count == 0) return;

                        foreach (var idGroupPair in groupDrivers)
                        {
                            DriversGroupViewModel gr;
                            // Reply keys absent from groups, or with null lists, are ignored. A
                            // requested group missing from the reply keeps its placeholders.
                            if (idGroupPair.Value != null && groups.TryGetValue(idGroupPair.Key, out gr))
                            {
                                foreach (var driverViewModel in idGroupPair.Value)
                                    driverViewModel.DriversGroup = gr;

                                // The collection is replaced, not edited, so bindings learn of it
                                // through the Drivers notice raised next. DriversCount follows the
                                // reply: 5 returned drivers set it to 5 even if 3 placeholders
                                // were shown.
                                gr.Drivers = new ObservableCollection<DriverViewModel>(idGroupPair.Value);
                                gr.Group.DriversCount = idGroupPair.Value.Count;
                                gr.RaisePropertyChanged("Drivers");
                                gr.RaisePropertyChanged("DriversCount");
                                filledGroupIds.Add(idGroupPair.Key);
                            }
                        }

                        success = true;
                    }
                    finally
                    {
                        // Runs on every exit after claiming, including early returns, cancellation
                        // and failures, so no claimed group is left with Loadding set.
                        foreach (var groupId in groupIds)
                        {
                            var group = groups[groupId];

                            lock (group._loadingLocker)
                            {
                                group.Loadding = false;
                                // Only groups whose drivers the reply filled are marked loaded;
                                // the others keep their placeholders and are requested again.
                                if (success && filledGroupIds.Contains(groupId))
                                    group.Loaded = true;
                            }
                        }
                    }
                }
                catch (OperationCanceledException)
                {
                }
                catch (Exception ex)
                {
                    ExceptionPolicy.Instance.HandleException(ex);
                }
            });
        }

        /// <summary>
        /// Loads the drivers and returns when the load has ended, for callers off the UI thread; a
        /// failed request also ends it, leaving the group not loaded.
        /// </summary>
        public void Load()
        {
            // The dictionary holds this group under its own Id, which passes the key check in
            // LoadMassAsync.
            LoadMassAsync(new Dictionary<int, DriversGroupViewModel> { { Id, this } }, CancellationToken.None).Wait();
        }

        /// <summary>
        /// Loads one group and reconciles the existing list in place instead of replacing it. The
        /// callback runs once whether the group was already loaded, already loading or had no list,
        /// or the request finished or failed. existedDrivers supplies instances to reuse, matched
        /// by Id.
        /// </summary>
        public void Load(Action callback, DriverViewModel[] existedDrivers = null)
        {
            if (Loaded || Loadding || Drivers == null)
            {
                if (callback != null)
                    callback();

                return;
            }

            // Second check under the lock, since another thread may have claimed the group after
            // the first check.
            lock (_loadingLocker)
            {
                if (Loaded || Loadding || Drivers == null)
                {
                    if (callback != null)
                        callback();

                    return;
                }

                Loadding = true;
            }

            DriversModel.Instance.RequestGroupDrivers(Id,
                delegate (DriverViewModel[] drivers)
                {
                    try
                    {
                        if (drivers == null)
                            drivers = new DriverViewModel[0];

                        for (int j = 0; j < drivers.Length; j++)
                        {
                            var driver = drivers[j];

                            // A matching instance from existedDrivers takes the place of the
                            // received one and gets the group link instead.
                            var existed = existedDrivers != null ? existedDrivers.FirstOrDefault(z => z.Id == driver.Id) : null;
                            if (existed != null)
                                existed.DriversGroup = this;
                            else
                                driver.DriversGroup = this;

                            // Existing positions are updated in place: a placeholder takes the
                            // received Driver data or is swapped for the reused instance. Entries
                            // beyond the current count are appended, so 2 placeholders and 4
                            // received drivers update indexes 0 and 1 and append 2 and 3.
                            if (j < Drivers.Count)
                            {
                                if (existed == null)
                                {
                                    Drivers[j].Driver = driver.Driver;
                                }
                                else
                                {
                                    Drivers.RemoveAt(j);
                                    Drivers.Insert(j, existed);
                                }
                            }
                            else
                            {
                                Drivers.Add(existed ?? driver);
                            }
                        }

                        // Extra entries are dropped, so 5 placeholders and 3 received drivers
                        // remove the last 2. ToList copies them first, so Remove does not change
                        // the sequence being enumerated.
                        if (drivers.Length < Drivers.Count)
                            Drivers
                                .Skip(drivers.Length)
                                .ToList()
                                .ForEach(e => Drivers.Remove(e));

                        Group.DriversCount = drivers.Length;
                        RaisePropertyChanged("DriversCount");

                        Loaded = true;
                        Loadding = false;
                    }
                    catch (Exception)
                    {
                        Loadding = false;
                        throw;
                    }
                    finally
                    {
                        if (callback != null)
                            callback();
                    }
                });
        }

        public DriversGroupViewModel Clone()
        {
            // Drivers are passed in only when loaded, so a loaded clone never makes a server
            // request and an unloaded clone starts with placeholders.
            return new DriversGroupViewModel(Group?.Clone(), Loaded ? Drivers.Select(driver => driver.Clone()).ToArray() : null);
        }

        public int[] AssignedScopes { get; set; }

        #endregion
    }
}
