/*
 * Keeps one process-wide client cache of driver groups and drivers, and forwards the other driver,
 * token, scope, mask, check-in and session requests to the drivers repository. GetDrivers and
 * ReloadCache load the cache once on a background task while holding _clientDriverCacheLocker, and
 * later calls hand out a clone of the cached collection. Create, update and delete requests first
 * call the server through AsyncMethodExecute. When the server reports success, they patch the
 * cache on a separate task and raise ModelChanged on the UI thread. A logout marks the cache
 * unfilled so the next reload fetches again, and ModelFilled follows only a reload that actually
 * filled it. Several Task-returning wrappers turn a missing repository, a null response or an
 * exception into an empty or null result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Caching;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using Scout.Infrastructure;
using Scout.Infrastructure.Client.Authorization;
using Scout.Infrastructure.Logging;
using Scout.Infrastructure.Repositories;
using Scout.Plugins.Core.Client.DomainObjectCustomData;
using Scout.Plugins.Core.CoreDomainObjects;
using Scout.Plugins.Core.CustomizableMasks;
using Scout.Plugins.Core.CustomizableMasks.Data;
using Scout.Plugins.Core.DomainObjectCustomData;
using Scout.Plugins.Core.Drivers;
using Scout.Plugins.Core.ObjectOperations;
using Scout.Plugins.Core.Scopes;
using Scout.Infrastructure.Client.Async;
using Scout.Infrastructure.Client;
using Scout.Platform.Library.Collections;

namespace Scout.Plugins.Core.Client.Drivers
{
	public class DriversModel : ModelBase
	{
		#region Public Events
		/// <summary>
		/// Raised on the UI thread after a successful create, update or delete has been applied to
		/// the cache. It carries no data, so subscribers must query the model again.
		/// </summary>
		public event EventHandler ModelChanged;
		/// <summary>
		/// Raised on the UI thread only after a reload that loaded from the repository and left the
		/// cache filled. A reload served from an already filled cache does not raise it.
		/// </summary>
		public event EventHandler ModelFilled;

		#endregion

		#region Public Properties
		public static DriversModel Instance
		{
			// Created on first access. The Lazy is built with thread safety on, so concurrent
			// first reads still produce one instance and one logout subscription.
			get { return InstanceFactory.Value; }
		}
		#endregion

		#region Private Properties
		private static readonly Lazy<DriversModel> InstanceFactory = new Lazy<DriversModel>(() => new DriversModel(), true);
		/// <summary>
		/// Assigned once in the constructor and never replaced, so the null checks in TryGetDriver
		/// and TryGetGroupName always pass after construction.
		/// </summary>
		private readonly ClientDriverCache _clientDriverCache;
		/// <summary>
		/// Every cache mutation in this class takes this lock, including the background patches
		/// after server calls and the logout clear. TryGetDriver and TryGetGroupName read the cache
		/// without it.
		/// </summary>
		private readonly object _clientDriverCacheLocker = new object();
		#endregion

		#region Constructors
		/// <summary>
		/// Private, so Instance is the only way to get the model. The logout subscription made here
		/// lives as long as the singleton.
		/// </summary>
		DriversModel()
		{
			AuthorizationController.Instance.LogoutRequestedEvent += OnLogoutEvent;
			_clientDriverCache = new ClientDriverCache();
		}
		#endregion

		private void RaiseCacheChanged()
		{
			// Queued to the UI thread without waiting, so the caller's lock has already been
			// released by the time subscribers run. A subscriber's exception goes to
			// ExceptionPolicy instead of escaping the dispatcher.
			ThreadExtensions.BeginInvokeInUiThread(() =>
			{
				// The delegate is read once, so the null check and the invocation use the same
				// value even if subscribers change in between.
				var handler = ModelChanged;
			    try
			    {
			        if (handler != null)
			        {
			            handler(this, EventArgs.Empty);
			        }
			    }
			    catch (Exception exception)
			    {
			        ExceptionPolicy.Instance.HandleException(exception);
			    }	        
			});
		}

		private void RaiseCacheFilled()
		{
			// Same pattern as RaiseCacheChanged. ReloadCache calls it from inside its UI-thread
			// item after loadedCallback, so ModelFilled subscribers run only after that callback
			// has returned.
			ThreadExtensions.BeginInvokeInUiThread(() =>
		    {
		        var handler = ModelFilled;
		        try
		        {
		            if (handler != null)
		            {
		                handler(this, EventArgs.Empty);
		            }
		        }
		        catch (Exception exception)
		        {
		            ExceptionPolicy.Instance.HandleException(exception);
		        }
		    });
		}

		#region Private Methods
		/// <summary>
		/// The returned task is not awaited, so the logout handler returns before the clear has
		/// happened.
		/// </summary>
		private void OnLogoutEvent(object sender, LogoutEventArgs e)
		{
			ClearDriverCache();
		}

		/// <summary>
		/// Takes the lock on a pool thread, so a clear requested during a reload waits until that
		/// reload has finished loading. Clear only resets IsFilled, so the old entries keep
		/// answering lookups until the next Update replaces them.
		/// </summary>
		private Task ClearDriverCache()
		{
			return Task.Factory.StartNew(() =>
			{
				try
				{
				    lock (_clientDriverCacheLocker)
				    {
				        _clientDriverCache.Clear();
				    }
				}
				catch (Exception e)
				{
					LogManager.ExceptionLog.Error(e);
				}
			});
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Delegates to the cache's lookup, which hands back a clone of the stored driver. It
		/// returns false when the id is not cached.
		/// </summary>
		public bool TryGetDriver(int driverId, out DriverViewModel driver)
	    {
	        driver = null;
	        return _clientDriverCache != null && _clientDriverCache.TryGetDriver(driverId, out driver);
	    }

	    /// <summary>
	    /// Returns the cached group's name, read without the lock. It returns false when the group
	    /// id is not cached.
	    /// </summary>
	    public bool TryGetGroupName(int groupId, out string name)
	    {
	        name = null;
	        return _clientDriverCache!=null && _clientDriverCache.TryGetGroupName(groupId, out name);
	    }

		/// <summary>
		/// Runs on a pool thread. If the cache is filled, the result is a clone of GroupCollection.
		/// Otherwise a load starts and this thread blocks on finishEvent while still holding
		/// _clientDriverCacheLocker, so every other locked cache change, including a logout clear,
		/// waits for the load. The result then goes to loadedCallback on the UI thread.
		/// </summary>
		public void ReloadCache(Action<DriversCollectionViewModel> loadedCallback = null)
		{
		    Task.Factory.StartNew(() =>
		        {
		            try
		            {
		                // Set only by a fresh load, so ModelFilled is not raised when the result
		                // comes from an already filled cache.
		                var hasCacheFilled = false;
		                // Overwritten in both branches below. After a load it can become null.
		                var result = new DriversCollectionViewModel(false, new DriversGroupViewModel[0]);

                        lock (_clientDriverCacheLocker)
                        {
		                    if (_clientDriverCache.IsFilled)
		                    {
		                        // In Update, GroupCollection is built from the loaded groups. The
		                        // create, update and delete patches edit the Drivers and Groups
		                        // dictionaries, not this collection.
		                        result = GetDriversGroupsClone(_clientDriverCache.GroupCollection);
		                    }
		                    else
		                    {
		                        var finishEvent = new ManualResetEvent(false);
		                        // The loader invokes this on its own task. The cache is updated
		                        // there while this thread still holds the lock and waits, so no
		                        // other locked cache change can interleave with the update.
		                        StartDriverLoadingProcess(response =>
		                        {
		                            _clientDriverCache.Update(response);
		                            hasCacheFilled = _clientDriverCache.IsFilled;

		                            // The loaded collection itself, not a clone, is what
		                            // loadedCallback receives on this path.
		                            result = response;

		                            finishEvent.Set();
		                        });
		                        // Waits with no timeout for the loader's callback.
		                        finishEvent.WaitOne();
		                    }
		                }

						// Queued after the lock block has ended, so the lock is free before the UI
						// work starts.
						ThreadExtensions.BeginInvokeInUiThread(()=>
						{
		                    try
		                    {
                                if (loadedCallback != null)
                                {
                                    loadedCallback(result);
                                }
                            }
                            catch (Exception exception)
		                    {
		                        ExceptionPolicy.Instance.HandleException(exception);
		                    }

                            if (hasCacheFilled)
		                    {
		                        RaiseCacheFilled();
		                    }		             
		                });
		            }
		            catch (Exception exception)
		            {
		                // An exception raised before the UI item is queued is only logged, and
		                // loadedCallback is then not called.
		                LogManager.ExceptionLog.Error(exception);
		            }		        
		        });
		}

		/// <summary>
		/// Same as ReloadCache: a filled cache answers directly, otherwise a load runs first.
		/// </summary>
		public void GetDrivers(Action<DriversCollectionViewModel> loadedCallback)
		{
			ReloadCache(loadedCallback);
		}

		/// <summary>
		/// Wraps RequestDriverGroups so an exception thrown while scheduling the load is logged
		/// rather than propagated.
		/// </summary>
		private void StartDriverLoadingProcess(Action<DriversCollectionViewModel> loadedCallback)
		{
		    try
		    {
                RequestDriverGroups(loadedCallback);
		    }
		    catch (Exception exception)
		    {
		        LogManager.ExceptionLog.Error(exception);
		    }
		}

		/// <summary>
		/// Fetches the group list on a new task and reports through loadedCallback on that task. It
		/// passes the built collection, a collection wrapping an absent or empty response, or null
		/// after an exception.
		/// </summary>
		private void RequestDriverGroups(Action<DriversCollectionViewModel> loadedCallback)
		{
		    Task.Factory.StartNew(() =>
		    {
		        try
		        {
                    var driversGroupsResponse = GetRepository().GetAvailableDrivers();
                    // A null response, null groups or zero groups skips the per-driver fetch
                    // entirely.
                    if (driversGroupsResponse == null
                        || driversGroupsResponse.Groups == null
                        || driversGroupsResponse.Groups.Length == 0)
                    {
                        if (loadedCallback != null)
                        {
                            loadedCallback(new DriversCollectionViewModel(driversGroupsResponse));
                        }
                        return;
                    }
                    var driverGroupsViewModelCollection = CreateDriversGroups(driversGroupsResponse);

                    if (loadedCallback != null)
                    {
                        loadedCallback(driverGroupsViewModelCollection);
                    }
		        }
		        catch (Exception exception)
		        {
		            // A failed load still calls back, with null, so the waiting reload returns and
		            // the cache stays unfilled.
		            LogManager.ExceptionLog.Error(exception);
		            if (loadedCallback != null)
		            {
		                loadedCallback(null);
		            }
		        }
            });
        }

	    /// <summary>
	    /// Builds the view models in two phases. First every distinct driver id across all groups
	    /// is fetched in batches. Then each group is rebuilt from the fetched DTOs in its own
	    /// DriverIds order. Ids the server returns no DTO for are dropped from their group, and
	    /// groups with null DriverIds are left out of the result.
	    /// </summary>
	    private DriversCollectionViewModel CreateDriversGroups(DriversCollection driversGroups)
	    {
	        if (driversGroups?.Groups == null)
	        {
	            return new DriversCollectionViewModel(null);
	        }
	        // A driver listed in several groups is requested only once.
	        var distinctDriverIds = new HashSet<int>();
	        foreach (var driverGoup in driversGroups.Groups)
	        {
	            if (driverGoup?.DriverIds == null)
	            {
	                continue;
	            }
	            foreach (var driverId in driverGoup.DriverIds)
	            {
	                distinctDriverIds.Add(driverId);
	            }
	        }
	        // Splits the ids into batches of at most 1000 per GetDrivers call. For 2500 distinct
	        // ids the capacity is 2500/1000+1 = 3, and the batches hold 1000, 1000 and 500 ids.
	        // With no ids, a single empty batch is still sent.
	        var groupedDriverIds = new List<List<int>>(distinctDriverIds.Count/1000 + 1);
	        groupedDriverIds.Add(new List<int>(1000));
	        foreach (var driverId in distinctDriverIds)
	        {
	            var newGroup = groupedDriverIds[groupedDriverIds.Count - 1];
	            // A full batch starts a new one with the current id, so no batch exceeds 1000. Ids
	            // are taken in HashSet enumeration order.
	            if (newGroup.Count >= 1000)
	            {
	                newGroup =  new List<int>(1000);
	                newGroup.Add(driverId);
	                groupedDriverIds.Add(newGroup);
	            }
	            else
	            {
	                newGroup.Add(driverId);
	            }
	        }
	        // Keyed by DTO id. If the server returns the same id twice the later DTO wins, and
	        // null DTOs are skipped.
	        var drivers = new Dictionary<int, DriverDto>(distinctDriverIds.Count); 
	        foreach (var driverRequestGroup in groupedDriverIds)
	        {
	            // Batches are requested synchronously, one after another, on the loader task.
	            var driverDtoCollection = GetRepository().GetDrivers(new ObjectIdsRequest(driverRequestGroup.ToArray()));
	            if (driverDtoCollection?.DriversDtos != null)
	            {
	                foreach (var driver in driverDtoCollection.DriversDtos)
	                {
	                    if (driver == null)
	                    {
	                        continue;
	                    }
	                    drivers[driver.Id] = driver;
	                }
	            }
	        }
            var group = new List<DriversGroupViewModel>(driversGroups.Groups.Length);
		    foreach (var driversGroup in driversGroups.Groups )
		    {
		        if (driversGroup?.DriverIds == null)
		        {
		            continue;
		        }
		        var driverViewModels = new List<DriverViewModel>(driversGroup.DriverIds.Length);
		        foreach (int driverId in driversGroup.DriverIds)
		        {
		            DriverDto driver;
		            // A missing DTO is skipped, so a group view model can list fewer drivers than
		            // its DriverIds.
		            if (drivers.TryGetValue(driverId, out driver))
		            {
                        driverViewModels.Add(new DriverViewModel(driver));
                    }		 
		        }
                group.Add(new DriversGroupViewModel(driversGroup, driverViewModels));
            }
	        return new DriversCollectionViewModel(driversGroups.CanAddGroups, group);
        }

	    /// <summary>
	    /// Returns null for null input. Otherwise callers of ReloadCache get what Clone returns
	    /// instead of the cached instance.
	    /// </summary>
	    private DriversCollectionViewModel GetDriversGroupsClone(DriversCollectionViewModel originalGroups)
		{
            if (originalGroups == null)
            {
                return null;
            }
		    return originalGroups.Clone();
		}

		#endregion

	    /// <summary>
	    /// Resolved on every call and not stored. Some methods below check it for null; others call
	    /// through it directly.
	    /// </summary>
	    private IDriversRepository GetRepository()
	    {
	        return RepositoryController.Instance.GetRepository<IDriversRepository>();
	    }

		/// <summary>
		/// Goes to the repository every time and bypasses the client cache. The response is wrapped
		/// without the batched GetDrivers calls that CreateDriversGroups makes.
		/// </summary>
		public void RequestDriversGroups(Action<DriversCollectionViewModel> callback)
		{
			AsyncMethodExecute(executeFunction: () =>
			{			
				var driversGroups = GetRepository().GetAvailableDrivers();
				return new DriversCollectionViewModel(driversGroups);
			},
			callback: callback);
		}

		/// <summary>
		/// A missing repository, a null response or an exception all yield an empty collection
		/// built with false and no groups. Exceptions also go to ExceptionPolicy, so the task
		/// itself does not fault on them.
		/// </summary>
		public Task<DriversCollectionViewModel> RequestScopeDriversGroups(int scopeId)
		{
		    return Task.Factory.StartNew(() =>
		    {
		        try
		        {
		            var repository = GetRepository();
		            if (repository == null)
		            {
		                return new DriversCollectionViewModel(false, new DriversGroupViewModel[0]);
		            }
                    var driversResponse = repository.GetScopeDrivers(scopeId);
                    if (driversResponse == null)
                    {
                        return new DriversCollectionViewModel(false, new DriversGroupViewModel[0]);
                    }
                    return new DriversCollectionViewModel(driversResponse);
                }
		        catch (Exception exception)
		        {
		            ExceptionPolicy.Instance.HandleException(exception);
		            return new DriversCollectionViewModel(false, new DriversGroupViewModel[0]);
		        }
		        
		    });
        }
        /// <summary>
        /// Same fallback pattern as RequestScopeDriversGroups, for the drivers of one position.
        /// </summary>
        public Task<DriversCollectionViewModel> RequestPositionDriversGroups(int positionId)
        {
            return Task.Factory.StartNew(() =>
            {
                try
                {
                    var repository = GetRepository();
                    if (repository == null)
                    {
                        return new DriversCollectionViewModel(false, new DriversGroupViewModel[0]);
                    }
                    var driversResponse = repository.GetPositionDrivers(positionId);
                    if (driversResponse == null)
                    {
                        return new DriversCollectionViewModel(false, new DriversGroupViewModel[0]);
                    }
                    return new DriversCollectionViewModel(driversResponse);
                }
                catch (Exception exception)
                {
                    ExceptionPolicy.Instance.HandleException(exception);
                    return new DriversCollectionViewModel(false, new DriversGroupViewModel[0]);
                }

            });
        }

        /// <summary>
        /// Creates and assigns the group on the server inside AsyncMethodExecute. On success with
        /// an id, the cache patch runs on a separate task that is not awaited, so the callback can
        /// observe the cache before the new group is in it. The patch works on a clone of the DTO
        /// carrying the server id, so the caller's object keeps its original Id.
        /// </summary>
        public void RequestCreateDriverGroupAndAssign(DriversGroupDto driversGroup, Action<ObjectIdResponse> callback)
        {
            AsyncMethodExecute(
                executeFunction: () =>
                {
                    var result = GetRepository().CreateGroupAndAssign(driversGroup);
                    if (result != null
                        && result.Result
                        && result.Id.HasValue)
                    {
                        Task.Factory.StartNew(() =>
                        {
                            //сделано в угоду переиспользованию методов 
                            driversGroup = driversGroup.Clone(); 
                            driversGroup.Id = result.Id.Value;
                            //любые участки кода в котором происходит работа с кешем водителей или инвалидтируется кеш водителей 
                            //должны залочиваться локером таким как _clientDriverCacheLocker
                            var viewModel = new DriversGroupViewModel(driversGroup, null);
                            lock (_clientDriverCacheLocker)
                            {
                                // ChangeGroup ignores the null driver list passed here and
                                // rebuilds it from the DTO's DriverIds, keeping only ids already
                                // in the cache.
                                _clientDriverCache.ChangeGroup(viewModel);
                            }                        
                            // Raised after the lock is released; subscribers run later on the UI
                            // thread.
                            RaiseCacheChanged();
                        });
                    }
                    return result;
                },
                callback: callback);
        }

        /// <summary>
        /// Same flow as RequestCreateDriverGroupAndAssign, but it calls CreateGroup.
        /// </summary>
        public void RequestCreateDriverGroup(DriversGroupDto driversGroup, Action<ObjectIdResponse> callback)
	    {
	        AsyncMethodExecute(
	            executeFunction: () =>
	            {
	                var result = GetRepository().CreateGroup(driversGroup);
	                if (result != null 
                        && result.Result 
                        && result.Id.HasValue)
	                {
                        Task.Factory.StartNew(() =>
                        {
                            //сделано в угоду переиспользованию методов 
                            driversGroup = driversGroup.Clone(); 
                            driversGroup.Id = result.Id.Value;

                            //любые участки кода в котором происходит работа с кешем водителей или инвалидтируется кеш водителей 
                            //должны залочиваться локером таким как _clientDriverCacheLocker
                            var viewModel = new DriversGroupViewModel(driversGroup, null);
                            lock (_clientDriverCacheLocker)
                            {
                                _clientDriverCache.ChangeGroup(viewModel);
                            }
                            RaiseCacheChanged();
                        });
	                }
	                return result;
	            },
	            callback: callback);
	    }

		/// <summary>
		/// No id is assigned here. The cached entry with the DTO's own Id is replaced, and only
		/// after the server reports Result true.
		/// </summary>
		public void RequestUpdateDriverGroup(DriversGroupDto driversGroup, Action<ObjectOperationResponse> callback)
		{
			AsyncMethodExecute(
				executeFunction: () =>
				{
				    var response = GetRepository().UpdateGroup(driversGroup);

				    if (response != null && response.Result)
				    {
					    Task.Factory.StartNew(() =>
                        {
                            //сделано в угоду переиспользованию методов 
                            driversGroup = driversGroup.Clone();
                            //любые участки кода в котором происходит работа с кешем водителей или инвалидтируется кеш водителей 
                            //должны залочиваться локером таким как _clientDriverCacheLocker
                            var viewModel = new DriversGroupViewModel(driversGroup, null);
                            lock (_clientDriverCacheLocker)
                            {
                                _clientDriverCache.ChangeGroup(viewModel);
                            }
                            RaiseCacheChanged();
		                        });
		            }
		            return response;
		        },
				callback: callback);
		}

        /// <summary>
        /// On success, the group and every driver listed in its cached view model are removed from
        /// the cache. Those drivers are not moved to another group.
        /// </summary>
        public void RequestDeleteDriverGroup(int groupId, Action<ObjectOperationResponse> callback)
        {
            AsyncMethodExecute(
                executeFunction: () =>
                {
                    var response = GetRepository().DeleteGroup(new ObjectIdRequest(groupId));

                    if (response != null && response.Result)
                    {
                        Task.Factory.StartNew(() =>
                        {
                            //любые участки кода в котором происходит работа с кешем водителей или инвалидтируется кеш водителей 
                            //должны залочиваться локером таким как _clientDriverCacheLocker
                            lock (_clientDriverCacheLocker)
                            {
                                _clientDriverCache.DeleteGroup(groupId);
                            }
                            RaiseCacheChanged();
                        });
                    }
                    return response;
                },
                callback: callback);
        }

        /// <summary>
        /// On success, ChangeDriver stores a clone under the server id and adds it to its group's
        /// list when that group is cached.
        /// </summary>
        public void RequestCreateDriver(DriverDto driver, Action<ObjectIdResponse> callback)
        {
            AsyncMethodExecute(
	            executeFunction: () =>
	            {
	                var result = GetRepository().CreateDriver(driver);
                    if (result != null 
                        && result.Result 
                        && result.Id.HasValue)
	                {
                        Task.Factory.StartNew(() =>
		                        {
			                        //сделано в угоду переиспользованию методов 
                                    driver = driver.Clone();
                                    driver.Id = result.Id.Value;
                                    //любые участки кода в котором происходит работа с кешем водителей или инвалидтируется кеш водителей 
                                    //должны залочиваться локером таким как _clientDriverCacheLocker
                                    var viewModel = new DriverViewModel(driver);
                                    lock (_clientDriverCacheLocker)
			                        {
			                            _clientDriverCache.ChangeDriver(viewModel);
			                        }
			                        RaiseCacheChanged();
                                });
	                }
	                return result;
	            },
	            callback: callback);
	    }
        
        /// <summary>
        /// Uses the DTO's own id. If GroupId changed, ChangeDriver moves the cached driver from the
        /// old group's list to the new one.
        /// </summary>
        public void RequestUpdateDriver(DriverDto driver, Action<ObjectOperationResponse> callback)
		{
			AsyncMethodExecute(
				executeFunction: () =>
				{
				    var response = GetRepository().UpdateDriver(driver);

				    if (response != null && response.Result)
				    {
				        Task.Factory.StartNew(() =>
		                        {
			                        //сделано в угоду переиспользованию методов 
			                        driver = driver.Clone();
			                        //любые участки кода в коротом происходит работа с кешем водителей или инвалидтируется кеш водителей 
			                        //должны залочиваться локером таким как _clientDriverCacheLocker
			                        var viewModel = new DriverViewModel(driver);
			                        lock (_clientDriverCacheLocker)
			                        {
			                            _clientDriverCache.ChangeDriver(viewModel);
			                        }
			                        RaiseCacheChanged();
                                });
				    }
				    return response;
				},
				callback: callback);
        }

        /// <summary>
        /// The cache is touched only when the server reports Result true.
        /// </summary>
        public void RequestDeleteDriver(int driverId, Action<ObjectOperationResponse> callback)
        {
            AsyncMethodExecute(
                executeFunction: () =>
                {
                    var response = GetRepository().DeleteDriver(new ObjectIdRequest(driverId));

                    if (response != null && response.Result)
                    {
                        Task.Factory.StartNew(() =>
                        {                           
                            //любые участки кода в котором происходит работа с кешем водителей или инвалидтируется кеш водителей 
                            //должны залочиваться локером таким как _clientDriverCacheLocker
                            lock (_clientDriverCacheLocker)
                            {
                                // DeleteDriver removes the driver from the driver index and
                                // from its group's list; the group stays cached.
                                _clientDriverCache.DeleteDriver(driverId);
                            }
                            RaiseCacheChanged();
                        });
                    }
                    return response;
                },
                callback: callback);
        }

        /// <summary>
        /// Passed straight through; the driver cache is not changed afterwards.
        /// </summary>
        public void RequestAssignScopes(ObjectScopesAssignment assignment, Action<ObjectOperationResponse> callback)
        {
            AsyncMethodExecute(
	            executeFunction: () => GetRepository().AssignScopes(assignment),
	            callback: callback);
        }

        /// <summary>
        /// Looks up the scopes assigned to one group, with the group id wrapped in ObjectIdRequest.
        /// </summary>
        public void RequestAssignedScopes(int groupId, Action<AssignedScopesResponse> callback)
        {
            AsyncMethodExecute(
                executeFunction: () => GetRepository().GetAssignedScopes(new ObjectIdRequest(groupId)),
                callback: callback);
        }

        /// <summary>
        /// The ids are sent to GetDrivers. A null response or null DTO list yields an empty array
        /// rather than null.
        /// </summary>
        public void RequestEmployeesByIds(int[] employeeIds, Action<DriverViewModel[]> callback)
		{
			AsyncMethodExecute(
				executeFunction: () =>
				{
				    var drivers = GetRepository().GetDrivers(new ObjectIdsRequest(employeeIds));
				    return drivers == null || drivers.DriversDtos == null
				        ? new DriverViewModel[] { }
				        : drivers.DriversDtos.Select(driver => new DriverViewModel(driver)).ToArray();
				},
				callback: callback);
        }

        /// <summary>
        /// Always queries the server, not the cached group. A null response yields an empty array.
        /// </summary>
        public void RequestGroupDrivers(int groupId, Action<DriverViewModel[]> callback)
        {
            AsyncMethodExecute(
                executeFunction: () =>
                {
                    var drivers = GetRepository().GetGroupDrivers(new ObjectIdRequest(groupId));
                    return drivers == null || drivers.DriversDtos == null
                        ? new DriverViewModel[] { }
                        : drivers.DriversDtos.Select(driver => new DriverViewModel(driver)).ToArray();
                },
                callback: callback);
        }

        /// <summary>
        /// Task form of RequestGroupDrivers. A missing repository yields null, while an exception
        /// yields an empty array after ExceptionPolicy handles it, so callers must handle both.
        /// </summary>
        public Task<DriverViewModel[]> RequestGroupDriversAsync(int groupId)
		{
		    return Task.Factory.StartNew(() =>
		    {
		        try
		        {
		            var repository = GetRepository();
		            if (repository == null)
		            {
		                return null;
		            }
		            var drivers = repository.GetGroupDrivers(new ObjectIdRequest(groupId));
		            return drivers == null || drivers.DriversDtos == null
		                ? new DriverViewModel[] {}
		                : drivers.DriversDtos.Select(driver => new DriverViewModel(driver)).ToArray();
		        }
		        catch (Exception exception)
		        {
		            ExceptionPolicy.Instance.HandleException(exception);
		            return new DriverViewModel[0];
		        }
		        
            });
		}

		/// <summary>
		/// Fetches employees for many groups in one request. Null or empty groupIds return an empty
		/// dictionary without a call, a missing repository returns null, and a null response
		/// returns an empty dictionary. There is no catch here, so a repository exception faults
		/// the task.
		/// </summary>
		public Task<IReadOnlyDictionary<int, IReadOnlyList<DriverViewModel>>> RequestMassGroupEmployeesAsync(int[] groupIds)
		{
			return Task.Factory.StartNew<IReadOnlyDictionary<int, IReadOnlyList<DriverViewModel>>>(() =>
			{
				if (groupIds == null || groupIds.Length == 0)
				{
					return new Dictionary<int, IReadOnlyList<DriverViewModel>>();
				}

				var repository = GetRepository();
				if (repository == null)
				{
					return null;
				}

				var employeeResult = repository.GetMassGroupEmployees(new ObjectIdsRequest(groupIds));
				if (employeeResult == null || employeeResult.EmployeeByGroup == null)
				{
					return new Dictionary<int, IReadOnlyList<DriverViewModel>>();
				}

			    var result = new Dictionary<int, IReadOnlyList<DriverViewModel>>(employeeResult.EmployeeByGroup.Count);
                foreach (var pair in employeeResult.EmployeeByGroup)
	            {
	                // A group with a null or empty list still appears in the result, mapped to an
	                // empty array. Null DTOs inside a list are dropped.
	                if (pair.Value == null || pair.Value.Length == 0)
	                {
	                    result[pair.Key] = new DriverViewModel[0];
	                    continue;
	                }
				    var drivers = new List<DriverViewModel>(pair.Value.Length);
				    foreach (var driverDto in pair.Value) {
				        if (driverDto == null) {
				            continue;
				        }
				        drivers.Add(new DriverViewModel(driverDto));
				    }
                    result[pair.Key] = drivers;

                }

                return result;
			});
		}

        /// <summary>
        /// The int is sent as the id of a single token.
        /// </summary>
        public void RequestDriverToken(int driverToken, Action<DriverTokenDto> callback)
        {
            AsyncMethodExecute(
	            executeFunction: () => GetRepository().GetDriverToken(new ObjectIdRequest(driverToken)),
	            callback: callback);
        }

        /// <summary>
        /// Collects the primary TokenId and every alternative token id into one request. A null
        /// driver, a null response or an exception returns null. A driver with no tokens still
        /// sends a request with an empty id array.
        /// </summary>
        public Task<IReadOnlyList<DriverTokenDto>> RequestDriverTokens(DriverDto driver)
        {
            return Task.Factory.StartNew<IReadOnlyList<DriverTokenDto>>(() =>
            {
                try
                {
                    if (driver == null)
                    {
                        return null;
                    }
                    var repository = GetRepository();
                    var identifiers = new List<int>();
                    if (driver.TokenId.HasValue)
                    {
                        identifiers.Add(driver.TokenId.Value);
                    }
                    if (driver.AlternativeTokens != null)
                    {
                        foreach (var alternativeTokenId in driver.AlternativeTokens)
                        {
                            identifiers.Add(alternativeTokenId);
                        }
                    }
                    var getDriverTokensRequest = new ObjectIdsRequest(identifiers.ToArray());
                    var getDriverTokensResponse = repository.GetDriverTokens(getDriverTokensRequest);
                    if (getDriverTokensResponse == null || getDriverTokensResponse.DriverTokenDtos == null)
                    {
                        return null;
                    }
                    return new ReadOnlyList<DriverTokenDto>(getDriverTokensResponse.DriverTokenDtos);
                }
                catch (Exception exception)
                {
                    ExceptionPolicy.Instance.HandleException(exception);
                    return null;
                }                
            });
        }

        /// <summary>
        /// Batch form: one request for the tokens of all drivers, regrouped by driver id through
        /// tableTokenId2driverId.
        /// </summary>
        public Task<Dictionary<int, List<DriverTokenDto>>> RequestDriversTokens(DriverDto[] drivers)
        {
            return Task.Factory.StartNew(() =>
            {
                try
                {
                    if (drivers == null)
                    {
                        return null;
                    }
                    var repository = GetRepository();
                    var identfiers = new List<int>();
                    // Maps each requested token id to its driver. If two drivers list the same
                    // token id, the later driver in the array wins, while the id is still
                    // requested twice.
                    var tableTokenId2driverId = new Dictionary<int, int>();
                    // A null entry in drivers throws here, and the catch turns that into a null
                    // result.
                    foreach (var driver in drivers)
                    {
                        if (driver.TokenId.HasValue)
                        {
                            tableTokenId2driverId[driver.TokenId.Value] = driver.Id;
                            identfiers.Add(driver.TokenId.Value);
                        }
                        if (driver.AlternativeTokens != null)
                        {
                            foreach (var alternativeTokenId in driver.AlternativeTokens)
                            {
                                tableTokenId2driverId[alternativeTokenId] = driver.Id;
                                identfiers.Add(alternativeTokenId);
                            }
                        }
                    }
                    var getDriverTokensRequest = new ObjectIdsRequest(identfiers.ToArray());
                    var getDriverTokensResponse = repository?.GetDriverTokens(getDriverTokensRequest);
                    if (getDriverTokensResponse?.DriverTokenDtos == null)
                    {
                        return null;
                    }
                    var driverTokens = new Dictionary<int, List<DriverTokenDto>>();
                    foreach (var driverToken in getDriverTokensResponse.DriverTokenDtos)
                    {
                        int driverId;
                        // Tokens whose id was not requested are ignored. Example: driver 3 with
                        // TokenId 10 and alternative 11 yields key 3 mapped to the DTOs 10 and 11
                        // in response order. A driver whose tokens come back empty gets no key at
                        // all.
                        if (driverToken == null || !tableTokenId2driverId.TryGetValue(driverToken.Id, out driverId))
                        {
                            continue;
                        }
                        List<DriverTokenDto> driverGetTokenList;
                        if (!driverTokens.TryGetValue(driverId, out driverGetTokenList) || driverGetTokenList == null)
                        {
                            driverGetTokenList = driverTokens[driverId] = new List<DriverTokenDto>();
                        }
                        driverGetTokenList.Add(driverToken);
                    }

                    return driverTokens;
                }
                catch (Exception exception)
                {
                    ExceptionPolicy.Instance.HandleException(exception);
                    return null;
                }
            });
        }

        public void RequestCreateDriverToken(DriverTokenDto driverToken, Action<ObjectIdResponse> callback)
        {
            AsyncMethodExecute(
	            executeFunction: () => GetRepository().CreateDriverToken(driverToken),
	            callback: callback);
        }

        /// <summary>
        /// Sends all tokens in one create call. A null array or a response without Ids yields null;
        /// otherwise the new ids come back in response order.
        /// </summary>
        public void RequestCreateDriverTokens(DriverTokenDto[] tokens, Action<IReadOnlyList<int>> callback)
        {
            AsyncMethodExecute<IReadOnlyList<int>>(
                executeFunction: () =>
                {
                    if (tokens == null)
                    {
                        return null;
                    }
                    var repository = GetRepository();
                    var driverTokenList = new DriverTokenDtoCollection { DriverTokenDtos = tokens };
                    var response = repository.CreateDriverTokens(driverTokenList);
                    if (response == null || response.Ids == null)
                    {
                        return null;
                    }
                    var idList = new List<int>(response.Ids.Length);
                    foreach (var id in response.Ids)
                    {
                        idList.Add(id);
                    }
                    return new ReadOnlyList<int>(idList);
                },
                callback: callback);
        }

        public void RequestDeleteDriverToken(int driverTokenId, Action<ObjectOperationResponse> callback)
        {
            AsyncMethodExecute(
	            executeFunction: () => GetRepository().DeleteDriverToken(new ObjectIdRequest(driverTokenId)),
	            callback: callback);
        }
        public Task<DriverAvailableUnitsCollection> RequestDriverAvailableUnits(int driverId)
        {
            return Task.Factory.StartNew(() =>
            {
                try
                {
                    var repository = GetRepository();
                    if (repository == null)
                    {
                        return null;
                    }
                    return repository.GetDriverAvailableUnits(driverId);
                }
                catch (Exception exception)
                {
                    ExceptionPolicy.Instance.HandleException(exception);
                    return null;
                }
            });
        }
		#region Masks related stuff

		/// <summary>
		/// Requests field-validation custom data for the same ids twice in parallel, once as
		/// companies and once as departments. When both finish, company entries overwrite
		/// department entries with the same id. The callback receives the merged dictionary on the
		/// continuation's thread; it is not marshalled to the UI.
		/// </summary>
		public Task RequestMasks(int[] assignedScopes, Action<Dictionary<int, FieldValidationCustomData>> callback)
		{
			var companyMasksTask = CustomDataModel.Instance.GetCustomDataCollection(
				new CustomDataCollectionRequest
				{
					CustomDataType = FieldValidationIds.FieldValidationCustomTypeId,
					DomainObjectType = CoreDomainObject.Company,
					DomainObjectIds = assignedScopes
				});

			var departmentMasksTask = CustomDataModel.Instance.GetCustomDataCollection(
				new CustomDataCollectionRequest
				{
					CustomDataType = FieldValidationIds.FieldValidationCustomTypeId,
					DomainObjectType = CoreDomainObject.Department,
					DomainObjectIds = assignedScopes
				});

			// If either request faults, reading Result throws inside the continuation, so the
			// callback is not called and the returned task faults.
			return Task.Factory.ContinueWhenAll(new[] { companyMasksTask, departmentMasksTask }, tasks =>
			{
				var dictionaryCompany = GetFieldValidationData(companyMasksTask.Result);
				var dictionaryDepartment = GetFieldValidationData(departmentMasksTask.Result);

				// Example: id 5 with both a department mask and a company mask ends with the
				// company mask. Id 6 with only a department mask keeps it.
				foreach (var keyValuePair in dictionaryCompany)
				{
					dictionaryDepartment[keyValuePair.Key] = keyValuePair.Value;
				}

				callback(dictionaryDepartment);
			});
		}

		/// <summary>
		/// Keeps only entries whose Data is a FieldValidationCustomData, keyed by DomainObjectId. A
		/// later entry for the same id replaces an earlier one.
		/// </summary>
		Dictionary<int, FieldValidationCustomData> GetFieldValidationData(CustomDataResponse[] customDatasResponse)
		{
			var dictionary = new Dictionary<int, FieldValidationCustomData>();

			foreach (var customData in customDatasResponse)
			{
				if (customData.CustomData.Data != null &&
						(customData.CustomData.Data is FieldValidationCustomData))
				{
					dictionary[customData.CustomData.DomainObjectId] = customData.CustomData.Data as FieldValidationCustomData;
				}
			}

			return dictionary;
		}
		#endregion

        /// <summary>
        /// Runs synchronously on the caller's thread. Exceptions go to ExceptionPolicy and yield
        /// null.
        /// </summary>
        public ObjectOperationResponse SetDriverBindingUnits(DriverBindingUnitsCollection driversBindingUnitsIds)
        {
            try
            {
                return GetRepository().SetDriverBindingUnits(driversBindingUnitsIds);
            }
            catch (Exception exception)
            {
                ExceptionPolicy.Instance.HandleException(exception);
                return null;
            }
        }
        /// <summary>
        /// Сохраняет данные для логиниало на юните
        /// </summary>
		public void SetDriverCheckIn(DriverCheckinUnitRequest checkIn, Action<DriverCheckInCreationResponse> callback)
        {
			// When no repository is resolved, null is returned to AsyncMethodExecute instead of a
			// response.
			AsyncMethodExecute(
	            executeFunction: () =>
	            {
	                var repository = GetRepository();
	                if (repository == null)
	                {
	                    return null;
	                }
	                return repository.SaveDriverCheckIn(checkIn);
	            },
	            callback: callback);
        }
        /// <summary>
        /// Сбрасывамет данные логина для водителя
        /// </summary>
        public void ResetDriverCheckIn(int driverId, Action<ObjectOperationResponse> callback)
        {
			AsyncMethodExecute(
	            executeFunction: () =>
	            {
	                var repository = GetRepository();
	                if (repository == null)
	                {
	                    return null;
	                }
		            return repository.ResetDriverCheckIn(new ObjectIdRequest(driverId));
	            },
	            callback: callback);
        }

		/// <summary>
		/// Resets by unit id rather than driver id, with the same null fallback when no repository
		/// is resolved.
		/// </summary>
		public void ResetUnitCheckIn(int unitId, Action<ObjectOperationResponse> callback)
		{
			AsyncMethodExecute(
				executeFunction: () =>
				{
					var repository = GetRepository();
					if (repository == null)
					{
						return null;
					}
					return repository.ResetUnitCheckIn(new ObjectIdRequest(unitId));
				},
				callback: callback);
		}

	    /// <summary>
	    /// Synchronous. A missing repository or any exception returns null, and the exception is
	    /// neither logged nor passed to ExceptionPolicy.
	    /// </summary>
	    public DriversGroupDto GetDriverDriverGroup(ObjectIdRequest driverId)
	    {
		    var repository = GetRepository();
		    if (repository == null)
		    {
			    return null;
		    }
		    try
		    {
			    return repository.GetDriverDriversGroup(driverId);
		    }
		    catch (Exception)
		    {
			    return null;
		    }
	    }

		/// <summary>
		/// Uses the separate sessions repository, not IDriversRepository.
		/// </summary>
		public void GetDriverSessions(DriverSessionRequest request, Action<DriverUnitSessionCollection> callback)
		{
			AsyncMethodExecute(
				executeFunction: () =>
				{
					var repository = RepositoryController.Instance.GetRepository<IDriverSessionsRepository>();
					if (repository == null)
					{
						return null;
					}
					return repository.GetDriverSessions(request);
				},
				callback: callback);
		}

	    /// <summary>
	    /// The repository is resolved on the calling thread before the await. A null repository
	    /// returns null without running ExecuteAsync.
	    /// </summary>
	    public async Task<DriverScopesPreviewDtoCollection> GetLicensingDriverScopesPreview(int scopeId,
	        DriverLicenseFilter filterType, Guid[] extensionIds, Guid bindingId)
	    {
	        var repository = GetRepository();
	        if (repository == null)
	        {
	            return null;
	        }
	        return await this.ExecuteAsync(() => repository.GetLicensingDriverScopesPreview(new LicenseFiltrationDriversRequest(scopeId, filterType, extensionIds, bindingId)));
	    }

        /// <summary>
        /// Overload that builds the request from the scope id alone.
        /// </summary>
        public async Task<DriverScopesPreviewDtoCollection> GetLicensingDriverScopesPreview(int scopeId)
        {
            var repository = GetRepository();
            if (repository == null)
            {
                return null;
            }
            return await this.ExecuteAsync(() => repository.GetLicensingDriverScopesPreview(new LicenseFiltrationDriversRequest(scopeId)));
        }
        /// <summary>
        /// Holds two views of the loaded data. GroupCollection is what ReloadCache clones for
        /// callers; the Drivers and Groups dictionaries serve lookups and the change and delete
        /// patches. Each driver in the dictionaries points back to its group through DriversGroup.
        /// The class has no locking of its own, and DriversModel serializes its changes with
        /// _clientDriverCacheLocker.
        /// </summary>
        private class ClientDriverCache
	    {
	        public DriversCollectionViewModel GroupCollection { get; private set; }
	        public Dictionary<int, DriverViewModel> Drivers { get; private set; }
	        public Dictionary<int, DriversGroupViewModel> Groups { get; private set; }
	        public bool IsFilled { get; private set; }
	        public ClientDriverCache()
	        {
	            Groups = new Dictionary<int, DriversGroupViewModel>();
                // Initial capacity only; Update replaces this dictionary with one of default
                // capacity.
                Drivers = new Dictionary<int, DriverViewModel>(10000);
                GroupCollection = new DriversCollectionViewModel(false, new DriversGroupViewModel[0]);
	        }

	        /// <summary>
	        /// Rebuilds both dictionaries from scratch. Each group and driver is cloned so cache
	        /// entries are separate objects from the incoming view models, and each cloned driver
	        /// is linked to its cloned group. Groups with a null Group are skipped, a group with
	        /// null Drivers is stored with an empty list, and null drivers are dropped. A null
	        /// input still empties the dictionaries, but IsFilled becomes true only when
	        /// groupCollection and its Groups are non-null.
	        /// </summary>
	        public void Update(DriversCollectionViewModel groupCollection)
	        {
	            var canUserAddGroups = groupCollection?.CanAddGroups ?? false;
                var groups = groupCollection?.Groups;

                if (groups == null)
                {
                    groups = new DriversGroupViewModel[0];
                }
                GroupCollection = new DriversCollectionViewModel(canUserAddGroups, groups);
                Groups = new Dictionary<int, DriversGroupViewModel>();
                Drivers = new Dictionary<int, DriverViewModel>();
                if (groupCollection?.Groups == null)
                {
                    return;
                }
                foreach (var driversGroupViewModel in groupCollection.Groups)
                {
                    var group = driversGroupViewModel.Group;
                    if (group == null)
                    {
                        continue;
                    }

                    var drivers = driversGroupViewModel.Drivers;
                    if (drivers == null)
                    {
                        Groups[driversGroupViewModel.Id] = new DriversGroupViewModel(group.Clone(), new DriverViewModel[0]);
                        continue;
                    }
                    var newDrivers = new List<DriverViewModel>(driversGroupViewModel.Drivers.Count);
                    foreach (var driver in drivers)
                    {
                        if (driver == null || driver.Driver == null)
                        {
                            continue;
                        }
                        var newDriver = driver.Clone();
                        newDrivers.Add(newDriver);
                    }
                    var groupVM = new DriversGroupViewModel(group.Clone(), newDrivers);
                    foreach (var driver in newDrivers)
                    {
                        driver.DriversGroup = groupVM;
                        // A driver listed in two groups ends up indexed under the later group,
                        // while each group list keeps its own clone.
                        Drivers[driver.Id] = driver;
                    }
                    Groups[driversGroupViewModel.Id] = groupVM;
                }
                IsFilled = true;
	        }

	        /// <summary>
	        /// Leaves the dictionaries and GroupCollection intact; only the next ReloadCache is
	        /// forced to load again.
	        /// </summary>
	        public void Clear()
	        {
	            IsFilled = false;
	        }

	        /// <summary>
	        /// Returns a clone, so callers do not hold the instance that Update and ChangeDriver
	        /// link into group lists.
	        /// </summary>
	        public bool TryGetDriver(int driverId, out DriverViewModel driver)
	        {
	            DriverViewModel driverVM = null;
	            if (Drivers?.TryGetValue(driverId, out driverVM) == true && driverVM != null)
	            {
	                driver = driverVM.Clone();
	                return true;
	            }
                driver = null;
	            return false;
	        }

	        public bool TryGetGroupName(int groupId, out string groupName)
	        {
	            groupName = null;
	            DriversGroupViewModel drivers = null;
	            if (Groups?.TryGetValue(groupId, out drivers) == true && drivers != null)
	            {
	                groupName = drivers.Name;
	                return true;
	            }
	            return false;
	        }

            /// <summary>
            /// Upserts a driver. The cache stores a clone, removes the old entry from its previous
            /// group's list when GroupId changed, and replaces or appends it in the new group's
            /// list. Example: driver 7 cached in group 1 and updated with GroupId 2 disappears from
            /// group 1's list and enters group 2's list with DriversGroup set to group 2. If group
            /// 2 is not cached, DriversGroup becomes null and no group list holds the driver.
            /// </summary>
            public void ChangeDriver(DriverViewModel driver)
	        {
	            if (driver == null || driver.Driver == null)
                {
                    return;
                }
                DriverViewModel oldDriver;
                if (!Drivers.TryGetValue(driver.Id, out oldDriver))
                {
                    oldDriver = null;
                }
                var newDriver = driver.Clone();
                Drivers[driver.Id] = newDriver;
                var driverGroupId = driver.GroupId;


                //Удаление из предыдущей группы
                if (oldDriver != null && oldDriver.GroupId != driverGroupId)
                {
                    DriversGroupViewModel oldGroup;
                    if (Groups.TryGetValue(oldDriver.GroupId, out oldGroup))
                    {
                        var oldGroupDrivers = oldGroup.Drivers;
                        if (oldGroupDrivers != null)
                        {
                            for (var i = 0; i < oldGroupDrivers.Count; i++)
                            {
                                var oldDriverInGroup = oldGroupDrivers[i];
                                if (oldDriverInGroup == null || oldDriverInGroup.Driver == null 
                                    || oldDriverInGroup.Id != driver.Id)
                                {
                                    continue;
                                }
                                // Only the first match is removed; the loop stops there.
                                oldGroupDrivers.RemoveAt(i);
                                break;
                            }
                        }
                    }
                }
                
                //Добавление в новую группу
                DriversGroupViewModel newGroup;
                if (Groups.TryGetValue(driver.GroupId, out newGroup))
                {
                    newDriver.DriversGroup = newGroup;
                    var newGroupDrivers = newGroup.Drivers;
                    if (newGroupDrivers != null)
                    {
                        var null2dSearchResult = false;
                        for (var i = 0; i < newGroupDrivers.Count; i ++)
                        {
                            var newGroupDriver = newGroupDrivers[i];
                            if (newGroupDriver == null || newGroupDriver.Driver == null || newGroupDriver.Id != driver.Id)
                            {
                                continue;
                            }
                            // A driver already in the target group, as in an update without a
                            // group change, is replaced in place and keeps its position.
                            newGroupDrivers[i] = newDriver;
                            null2dSearchResult = true;                            
                            break;
                        }
                        if (!null2dSearchResult)
                        {
                            newGroupDrivers.Add(newDriver);
                        }
                    }
                }
                else
                {
                    newDriver.DriversGroup = null;
                }
            }

            /// <summary>
            /// Replaces the group entry with a new view model whose list is rebuilt from the DTO's
            /// DriverIds, using drivers already in the Drivers index. Ids not cached are dropped,
            /// and the passed view model's own Drivers are ignored. The listed drivers are
            /// repointed to the new group view model; drivers in the old entry that are absent from
            /// DriverIds keep their previous DriversGroup reference.
            /// </summary>
            public void ChangeGroup(DriversGroupViewModel group)
	        {
                if (group == null || group.Group == null)
                {
                    return;
                }
                DriversGroupViewModel oldGroupVM;
                if (!Groups.TryGetValue(group.Id, out oldGroupVM))
                {
                    oldGroupVM = null;
                }     
                var driverIds = group.Group.DriverIds;
                // Capacity guess of 100 when DriverIds is null; the list then stays empty.
                var driversVM = new List<DriverViewModel>(driverIds?.Length ?? 100);
                if (driverIds != null)
                {
                    foreach (var driverId in driverIds)
                    {
                        DriverViewModel driverVM;
                        if (Drivers.TryGetValue(driverId, out driverVM))
                        {
                            driversVM.Add(driverVM);
                        }
                    }
                }
                var newGroupVM = new DriversGroupViewModel(group.Group.Clone(), driversVM);
                foreach (var driver in driversVM)
                {
                    driver.DriversGroup = newGroupVM;
                }
                Groups[group.Id] = newGroupVM;
	        }

            /// <summary>
            /// Removes the group and drops from the Drivers index every driver listed in that
            /// group's view model. An unknown group id does nothing.
            /// </summary>
            public void DeleteGroup(int groupId)
	        {
                DriversGroupViewModel groupVM;
                if (!Groups.TryGetValue(groupId, out groupVM))
                {
                    return;
                }
                Groups.Remove(groupId);
                var driversVM = groupVM?.Drivers;
                if (driversVM == null)
                {
                    return;
                }
                foreach (var driverVM in driversVM)
                {
                    if (driverVM == null || !Drivers.ContainsKey(driverVM.Id))
                    {
                        continue;
                    }
                    Drivers.Remove(driverVM.Id);
                }
            }

            /// <summary>
            /// Removes the index entry even when the stored value is null. The group list is
            /// searched only when that entry had a DTO and its group is still cached.
            /// </summary>
            public void DeleteDriver(int driverId)
	        {
	            DriverViewModel oldDriver;
	            if (!Drivers.TryGetValue(driverId, out oldDriver))
	            {
	                return;
	            }
                Drivers.Remove(driverId);
                if (oldDriver == null || oldDriver.Driver == null)
                {
                    return;
                }
                var oldGroupId = oldDriver.GroupId;
                
                DriversGroupViewModel oldGroup;
                if (!Groups.TryGetValue(oldGroupId, out oldGroup))
                {
                    return;
                }
                var oldDrivers = oldGroup?.Drivers;
                if (oldDrivers != null)
                {
                    for (var i = 0; i < oldDrivers.Count; i++)
                    {
                        var driver = oldDrivers[i];
                        if (driver == null || driver.Driver == null || driver.Id != driverId)
                        {
                            continue;
                        }
                        oldDrivers.RemoveAt(i);
                        break;
                    }
                }   
	        }
	    }
	}
}
