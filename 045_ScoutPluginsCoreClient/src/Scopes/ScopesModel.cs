/*
 * Client-side singleton model that sends account, scope and position requests to the scopes
 * repository and hands the results back to the caller. Most methods wrap the repository call in
 * AsyncMethodExecute and deliver the value through a callback; others return a Task that catches
 * exceptions itself and yields an empty, failed or null result. Many list results are re-sorted
 * before being returned: accounts and positions by name, scopes by type and then name. The class
 * keeps shared state: the current account info and IsXl flag are cleared when logout succeeds, and
 * a cached account-preview list is dropped under a lock, with a generation counter bumped, when
 * logout is requested. Calls that exist only on HttpScopesRepository cast the repository and
 * produce null when another implementation is registered.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Scout.Infrastructure;
using Scout.Infrastructure.Authorization;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Async;
using Scout.Infrastructure.Client.Authorization;
using Scout.Infrastructure.Client.Dialog;
using Scout.Infrastructure.Repositories;
using Scout.Plugins.Core.Accounts;
using Scout.Plugins.Core.ObjectOperations;
using Scout.Plugins.Core.Positions;
using Scout.Plugins.Core.Scopes;

namespace Scout.Plugins.Core.Client.Scopes
{
    /// <summary>
    /// Reached only through Instance, because the constructor is private; the one instance
    /// subscribes to logout events for the life of the process.
    /// </summary>
    public class ScopesModel : ModelBase
    {
        /// <summary>
        /// Built with isThreadSafe set to true, so concurrent first reads of Instance still
        /// construct and subscribe exactly one model.
        /// </summary>
        private static readonly Lazy<ScopesModel> InstanceFactory;

        public static ScopesModel Instance { get { return InstanceFactory.Value; } }

        /// <summary>
        /// Null until LoadAccountInfo runs, and null again after a successful logout.
        /// </summary>
        public ClientAccountInfo CurrentAccountInfo { get; private set; }
        /// <summary>
        /// Null means the flag has not been set since start-up or the last successful logout.
        /// </summary>
        public bool? IsXl { get; private set; }

        /// <summary>
        /// Read and written only under _previewLock; null means no preview list has been cached for
        /// the current session yet.
        /// </summary>
        private AccountPreviewCollectionDto _cachedAccountPreviews;
        private readonly object _previewLock = new object();
        /// <summary>
        /// Incremented on each logout request, so a preview fetch that began before the logout can
        /// tell that its result belongs to an old session.
        /// </summary>
        private int _previewGeneration;

        static ScopesModel()
        {
            InstanceFactory = new Lazy<ScopesModel>(() => new ScopesModel(), true);
        }

        private ScopesModel()
        {
            AuthorizationController.Instance.LogoutRequestedEvent += OnLogoutRequestedEvent;
            AuthorizationController.Instance.LogoutSucceededEvent += OnLogoutSucceededEvent;
        }

        private void OnLogoutRequestedEvent(object sender, LogoutEventArgs args)
        {
            // The cache and the generation change together under the same lock that
            // RequestAccountPreviews uses, so a reader always sees a matching pair.
            lock (_previewLock)
            {
                _cachedAccountPreviews = null;
                _previewGeneration++;
            }
        }

        private void OnLogoutSucceededEvent(object sender, EventArgs eventArgs)
        {
            // Cleared only once logout has succeeded, while the preview cache is dropped earlier,
            // as soon as logout is requested.
            CurrentAccountInfo = null;
            IsXl = null;
        }

        public void SetIsXl(bool isXl)
        {
            IsXl = isXl;
        }

        public void LoadAccountInfo()
        {
            // Runs synchronously on the caller's thread. If the repository is not an
            // HttpScopesRepository, or the call returns null, dto is null and the extended-mode
            // flag below falls back to false.
            AccountExtraDataDto dto = (GetRepository() as HttpScopesRepository)?.GetCurrentAccountExtraData();
            AccountExtraDataDtoView accountExtraDataDtoView = dto?.ToView();
            SessionCookie session = ScoutServerConnection.Instance.CurrentSession;
            // With no current session the admin flag is false, so a logged-out caller gets account
            // info with both flags false.
            CurrentAccountInfo = new ClientAccountInfo(accountExtraDataDtoView?.IsExtendedFunctionalityModeEnabled ?? false, session?.IsAdmin() ?? false);
        }

        private static IScopesRepository GetRepository()
        {
            // May return null. Callers that dereference the result without ?. then throw inside
            // their background work instead of receiving a null result.
            return RepositoryController.Instance?.GetRepository<IScopesRepository>();
        }

        public void GetAccount(ObjectIdRequest request, Action<AccountDto> callback)
        {
            AsyncMethodExecute(() => GetRepository().GetAccount(request), callback);
        }

        public void RequestGetAdditionalAccountDto(ObjectIdRequest request, Action<AccountAdditionalInfoDto> callback)
        {
            AsyncMethodExecute(() => GetRepository().GetAdditionalAccountInfoDto(request), callback);
        }

        public void RequestGetAccountExtraData(ObjectIdRequest request, Action<AccountExtraDataDto> callback)
        {
            // The extra-data call exists only on HttpScopesRepository; with any other repository
            // the callback receives null.
            AsyncMethodExecute(() => (GetRepository() as HttpScopesRepository)?.GetAccountExtraData(request), callback);
        }

        public void RequestCheckLogin(string login, Action<ObjectOperationResponse> callback)
        {
            AsyncMethodExecute(() => GetRepository().CheckLogin(login), callback);
        }

        /// <summary>
        /// Unlike the callback methods, failures are passed to ExceptionPolicy and replaced by a
        /// collection with an empty Accounts array, so awaiting code can read Accounts without a
        /// null check.
        /// </summary>
        public Task<AccountDtoCollection> RequestGetAdministrators()
        {
            return Task.Factory.StartNew(() =>
            {
                try
                {
                    AccountDtoCollection collection = GetRepository().GetAdministrators();
                    // The sort replaces the Accounts array on the returned object itself; a null
                    // collection or a null Accounts array is passed through unchanged.
                    if (collection != null && collection.Accounts != null) collection.Accounts = collection.Accounts.OrderBy(scope => scope.Name).ToArray();
                    return collection;
                }
                catch (Exception exception)
                {
                    ExceptionPolicy.Instance.HandleException(exception);
                    return new AccountDtoCollection { Accounts = new AccountDto[0] };
                }
            });
        }

        public void RequestGetAllAccounts(Action<AccountDtoCollection> callback)
        {
            AsyncMethodExecute(() =>
            {
                AccountDtoCollection collection = GetRepository().GetAllAccounts();
                if (collection != null && collection.Accounts != null) collection.Accounts = collection.Accounts.OrderBy(scope => scope.Name).ToArray();
                return collection;
            }, callback);
        }

        public Task<AccountPreviewCollectionDto> RequestAccountPreviews()
        {
            // Returns the cached list when there is one. Otherwise it fetches outside the lock, so
            // a slow request does not block the logout handler, and caches the result only if no
            // logout happened meanwhile.
            return Task.Factory.StartNew(() =>
            {
                try
                {
                    AccountPreviewCollectionDto result;
                    int generation;
                    // The cache and the generation are copied together so the later comparison
                    // refers to the state seen at this moment.
                    lock (_previewLock)
                    {
                        result = _cachedAccountPreviews;
                        generation = _previewGeneration;
                    }

                    if (result != null) return result;

                    IScopesRepository repository = GetRepository();

                    // Failure results are not cached, so the next call tries the repository again.
                    if (repository == null) return new AccountPreviewCollectionDto(false, null);

                    result = repository.GetAccountPreviews();

                    // A response with a null Accounts array is treated like a failure and replaced
                    // by the same non-cached failure result.
                    if (result?.Accounts == null) return new AccountPreviewCollectionDto(false, null);

                    lock (_previewLock)
                    {
                        // For example, a fetch that starts at generation 3 while a logout raises
                        // the counter to 4 returns its result to this caller but leaves the cache
                        // empty.
                        if (generation == _previewGeneration) _cachedAccountPreviews = result;
                    }

                    // The caller gets the same instance that is stored in the cache, not a copy.
                    return result;
                }
                catch (Exception exception)
                {
                    ExceptionPolicy.Instance.HandleException(exception);
                    return new AccountPreviewCollectionDto(false, null);
                }
            });
        }

        public void RequestGetCompanyAccounts(int companyId, Action<AccountDtoCollection> callback)
        {
            AsyncMethodExecute(() =>
            {
                AccountDtoCollection collection = GetRepository().GetCompanyAccounts(new ObjectIdRequest(companyId));
                if (collection?.Accounts != null) collection.Accounts = collection.Accounts.OrderBy(scope => scope.Name).ToArray();
                return collection;
            }, callback);
        }

        public void RequestGetAccountByLogin(UserInfo userInfo, Action<AccountDto> callback)
        {
            AsyncMethodExecute(() => GetRepository().GetAccountByLogin(userInfo), callback);
        }

        public void RequestGetCompanyAndChildrenAccounts(int companyId, Action<AccountDtoCollection> callback)
        {
            AsyncMethodExecute(() =>
            {
                AccountDtoCollection collection = GetRepository().GetCompanyAndChildrenAccounts(new ObjectIdRequest(companyId));
                if (collection?.Accounts != null) collection.Accounts = collection.Accounts.OrderBy(scope => scope.Name).ToArray();
                return collection;
            }, callback);
        }

        /// <summary>
        /// On any failure, including a missing repository, the task result is null rather than an
        /// empty array, so callers must check for null.
        /// </summary>
        public Task<OnlineAccountDto[]> RequestGetCompanyAndChildrenAccountsWithStatus(int companyId)
        {
            return Task.Factory.StartNew(() =>
            {
                try
                {
                    OnlineAccountDtoCollection collection = GetRepository()?.GetCompanyAndChildrenAccountsWithStatus(new ObjectIdRequest(companyId));
                    return collection?.Accounts;
                }
                catch (Exception exception)
                {
                    ExceptionPolicy.Instance?.HandleException(exception);
                    return null;
                }
            });
        }
        /// <summary>
        /// Needs HttpScopesRepository; with any other repository the result is null, the same as a
        /// failure.
        /// </summary>
        public Task<OnlineAccountDtoV2[]> RequestGetCompanyAndChildrenAccountsWithStatusV2(int companyId)
        {
            return Task.Factory.StartNew(() =>
            {
                try
                {
                    OnlineAccountDtoCollectionV2 collection = (GetRepository() as HttpScopesRepository)?.GetCompanyAndChildrenAccountsWithStatusV2(new ObjectIdRequest(companyId));
                    return collection?.Accounts;
                }
                catch (Exception exception)
                {
                    ExceptionPolicy.Instance?.HandleException(exception);
                    return null;
                }
            });
        }

        /// <summary>
        /// Three overloads take different request shapes; only the SaveAccountRequestV3 form
        /// depends on the HttpScopesRepository cast.
        /// </summary>
        public void RequestCreateAccount(AccountDto account, Action<ObjectIdResponse> callback)
        {
            AsyncMethodExecute(() => GetRepository().CreateAccount(account), callback);
        }

        public void RequestCreateAccount(SaveAccountRequest request, Action<ObjectIdResponse> callback)
        {
            AsyncMethodExecute(() => GetRepository().CreateAccount(request), callback);
        }

        public void RequestCreateAccount(SaveAccountRequestV3 request, Action<ObjectIdResponse> callback)
        {
            // When the repository is not an HttpScopesRepository, no request is sent and the
            // callback receives null.
            AsyncMethodExecute(() => (GetRepository() as HttpScopesRepository)?.CreateAccount(request), callback);
        }

        public void RequestUpdateAccount(AccountDto account, Action<ObjectOperationResponse> callback)
        {
            AsyncMethodExecute(() => GetRepository().UpdateAccount(account), callback);
        }

        public void RequestUpdateAccount(SaveAccountRequest request, Action<ObjectOperationResponse> callback)
        {
            AsyncMethodExecute(() => GetRepository().UpdateAccount(request), callback);
        }

        public void RequestUpdateAccount(SaveAccountRequestV3 request, Action<ObjectOperationResponse> callback)
        {
            // Same as the V3 create: with another repository the callback receives null, not a
            // failed response.
            AsyncMethodExecute(() => (GetRepository() as HttpScopesRepository)?.UpdateAccount(request), callback);
        }

        public void RequestDeleteAccount(int accountId, Action<ObjectOperationResponse> callback)
        {
            AsyncMethodExecute(() => GetRepository().DeleteAccount(new ObjectIdRequest(accountId)), callback);
        }

        /// <summary>
        /// All ids go to the repository in one request, and the callback receives a single response
        /// for the whole batch.
        /// </summary>
        public void RequestDeleteAccounts(int[] accountIds, Action<ObjectOperationResponse> callback)
        {
            AsyncMethodExecute(() => GetRepository().DeleteAccounts(new ObjectIdsRequest(accountIds)), callback);
        }

        /// <summary>
        /// The exception is swallowed without going through ExceptionPolicy; callers tell failure
        /// apart only by the result CreateFailedResult returns.
        /// </summary>
        public Task<UsersCountingInfo> GetUsersCountingInfo()
        {
            return Task.Factory.StartNew(() =>
            {
                try
                {
                    return GetRepository().GetUsersCountingInfo();
                }
                catch (Exception)
                {
                    return UsersCountingInfo.CreateFailedResult();
                }
            });
        }

        public void RequestCreateScope(ScopeDto scope, Action<ObjectIdResponse> callback)
        {
            AsyncMethodExecute(() => GetRepository().CreateScope(scope), callback);
        }

        public void RequestUpdateScope(ScopeDto scope, Action<ObjectOperationResponse> callback)
        {
            AsyncMethodExecute(() => GetRepository().UpdateScope(scope), callback);
        }

        public void RequestDeleteScope(int scopeId, Action<ObjectOperationResponse> callback)
        {
            AsyncMethodExecute(() => GetRepository().DeleteScope(new ObjectIdRequest(scopeId)), callback);
        }

        public void RequestGetAvailableScopes(Action<ScopeDtoCollection> callback)
        {
            AsyncMethodExecute(() =>
            {
                ScopeDtoCollection collection = GetRepository().GetAvailableScopes();
                // Scopes are grouped by ScopeType and sorted by Name inside each group; the same
                // ordering is used by every scope list in this class.
                if (collection != null && collection.Scopes != null) collection.Scopes = collection.Scopes.OrderBy(scope => scope.ScopeType).ThenBy(scope => scope.Name).ToArray();
                return collection;
            }, callback);
        }

        /// <summary>
        /// This overload passes the scope id to the repository, unlike the parameterless version
        /// above.
        /// </summary>
        public void RequestGetAvailableScopes(int scopeId, Action<ScopeDtoCollection> callback)
        {
            AsyncMethodExecute(() =>
            {
                ScopeDtoCollection collection = GetRepository().GetAvailableScopes(new ObjectIdRequest(scopeId));
                if (collection != null && collection.Scopes != null) collection.Scopes = collection.Scopes.OrderBy(scope => scope.ScopeType).ThenBy(scope => scope.Name).ToArray();
                return collection;
            }, callback);
        }

        public void RequestGetAccountAvailableScopes(int accountId, Action<ScopeDtoCollection> callback)
        {
            AsyncMethodExecute(() =>
            {
                ScopeDtoCollection collection = GetRepository().GetAccountAvailableScopes(new ObjectIdRequest(accountId));
                if (collection != null && collection.Scopes != null) collection.Scopes = collection.Scopes.OrderBy(scope => scope.ScopeType).ThenBy(scope => scope.Name).ToArray();
                return collection;
            }, callback);
        }

        public void RequestCreatePosition(PositionDto position, Action<ObjectIdResponse> callback)
        {
            AsyncMethodExecute(() => GetRepository().CreatePosition(position), callback);
        }

        public void RequestUpdatePosition(PositionDto position, Action<ObjectOperationResponse> callback)
        {
            AsyncMethodExecute(() => GetRepository().UpdatePosition(position), callback);
        }

        /// <summary>
        /// Errors are handled inside the work item itself instead of being left to
        /// AsyncMethodExecute.
        /// </summary>
        public void RequestDeletePosition(ObjectIdRequest positionId, Action<ObjectOperationResponse> callback)
        {
            AsyncMethodExecute(() =>
            {
                try
                {
                    return GetRepository().DeletePosition(positionId);
                }
                catch (Exception e)
                {
                    // The catch block runs on a worker thread, so the alert is posted to the UI
                    // thread rather than shown directly.
                    ThreadExtensions.BeginInvokeInUiThread(() => DialogHelper.ShowAlertMessage(ErrorLevel.Error, e.Message));
                    // The callback then receives an ordinary unsuccessful response, so it runs as
                    // it would for a rejected delete.
                    return new ObjectOperationResponse(false);
                }
            }, callback);
        }

        public void RequestAssignPositionScopes(PositionScopesAssignment assignment, Action<ObjectOperationResponse> callback)
        {
            AsyncMethodExecute(() => GetRepository().AssignPositionScopes(assignment), callback);
        }

        public void RequestGetPositionAvailableScopes(ObjectIdRequest positionId, Action<ScopeDtoCollection> callback)
        {
            AsyncMethodExecute(() =>
            {
                ScopeDtoCollection collection = GetRepository().GetPositionAvailableScopes(positionId);
                if (collection != null && collection.Scopes != null) collection.Scopes = collection.Scopes.OrderBy(scope => scope.ScopeType).ThenBy(scope => scope.Name).ToArray();
                return collection;
            }, callback);
        }

        public void RequestGetPositionAssignedScopes(ObjectIdRequest positionId, Action<ScopeDtoCollection> callback)
        {
            AsyncMethodExecute(() =>
            {
                ScopeDtoCollection collection = GetRepository().GetPositionAssignedScopes(positionId);
                if (collection != null && collection.Scopes != null) collection.Scopes = collection.Scopes.OrderBy(scope => scope.ScopeType).ThenBy(scope => scope.Name).ToArray();
                return collection;
            }, callback);
        }

        public void RequestGetAvailablePositions(Action<PositionDtoCollection> callback)
        {
            AsyncMethodExecute(() =>
            {
                PositionDtoCollection collection = GetRepository().GetAvailablePositions();
                if (collection != null && collection.Positions != null) collection.Positions = collection.Positions.OrderBy(position => position.Name).ToArray();
                return collection;
            }, callback);
        }

        /// <summary>
        /// The repository is looked up on the calling thread before any work starts; if it is
        /// missing the method returns null without scheduling anything.
        /// </summary>
        public async Task<PositionDtoCollection> RequestGetAvailablePositionsAsync()
        {
            IScopesRepository repository = GetRepository();

            if (repository == null) return null;

            // ExecuteAsync runs the lambda, which uses the repository captured above instead of
            // looking it up again.
            return await ExecuteAsync(() =>
            {
                PositionDtoCollection collection = repository.GetAvailablePositions();
                if (collection?.Positions != null) collection.Positions = collection.Positions.OrderBy(position => position.Name).ToArray();
                return collection;
            });
        }

        public void RequestGetAccountAssignedPositions(ObjectIdRequest accountId, Action<PositionDtoCollection> callback)
        {
            // Unlike the other position lists, this result is passed through unsorted.
            AsyncMethodExecute(() => GetRepository().GetAccountAssignedPositions(accountId), callback);
        }

        public void RequestGetPositionAssignedAccounts(ObjectIdRequest positionId, Action<AccountDtoCollection> callback)
        {
            AsyncMethodExecute(() =>
            {
                AccountDtoCollection collection = GetRepository().GetPositionAssignedAccounts(positionId);
                // Assigned accounts are sorted by Name, the same way as the other account lists.
                if (collection != null && collection.Accounts != null) collection.Accounts = collection.Accounts.OrderBy(account => account.Name).ToArray();
                return collection;
            }, callback);
        }

        /// <summary>
        /// Returns null on failure or when no repository is available; errors are reported through
        /// ExceptionPolicy only if it exists.
        /// </summary>
        public Task<OnlineAccountDto[]> RequestGetPositionAssignedAccountsWithStatus(ObjectIdRequest positionId)
        {
            return Task.Factory.StartNew(() =>
            {
                try
                {
                    OnlineAccountDtoCollection collection = GetRepository()?.GetPositionAssignedAccountsWithStatus(positionId);
                    return collection?.Accounts;
                }
                catch (Exception exception)
                {
                    ExceptionPolicy.Instance?.HandleException(exception);
                    return null;
                }
            });
        }
        /// <summary>
        /// The V2 call exists only on HttpScopesRepository, so with another repository the result
        /// is null even when nothing failed.
        /// </summary>
        public Task<OnlineAccountDtoV2[]> RequestGetPositionAssignedAccountsWithStatusV2(ObjectIdRequest positionId)
        {
            return Task.Factory.StartNew(() =>
            {
                try
                {
                    OnlineAccountDtoCollectionV2 collection = (GetRepository() as HttpScopesRepository)?.GetPositionAssignedAccountsWithStatusV2(positionId);
                    return collection?.Accounts;
                }
                catch (Exception exception)
                {
                    ExceptionPolicy.Instance?.HandleException(exception);
                    return null;
                }
            });
        }

        /// <summary>
        /// Sends the whole assignment in one request; the callback receives the repository's single
        /// operation response.
        /// </summary>
        public void RequestAssignAccountPositions(AccountPositionsAssignment assignment, Action<ObjectOperationResponse> callback)
        {
            AsyncMethodExecute(() => GetRepository().AssignAccountPositions(assignment), callback);
        }
    }
}
