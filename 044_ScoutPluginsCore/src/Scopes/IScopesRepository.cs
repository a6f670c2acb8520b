/*
 * Declares calls for accounts, scopes and positions. It reads accounts by id, login, company or
 * position, and creates, updates and deletes accounts, scopes and positions. It also links
 * positions to scopes and accounts to positions. Several reads have a current-account form that
 * takes no id. Creation calls answer with an ObjectIdResponse; updates, deletions and assignments
 * answer with an ObjectOperationResponse.
 */
using Scout.Infrastructure.Authorization;
using Scout.Infrastructure.Repositories;
using Scout.Plugins.Core.Accounts;
using Scout.Plugins.Core.ObjectOperations;
using Scout.Plugins.Core.Positions;

namespace Scout.Plugins.Core.Scopes
{
    public interface IScopesRepository :
        IRepository
    {
        ObjectOperationResponse CheckLogin(string login);

        AccountDto GetAccount(ObjectIdRequest accountId);

        AccountAdditionalInfoDto GetAdditionalAccountInfoDto(ObjectIdRequest accountId);

        UsersCountingInfo GetUsersCountingInfo();

        AccountDtoCollection GetAdministrators();

        AccountDtoCollection GetAllAccounts();

        AccountPreviewCollectionDto GetAccountPreviews();

        AccountDtoCollection GetCompanyAccounts(ObjectIdRequest companyId);

        AccountDtoCollection GetCompanyAndChildrenAccounts(ObjectIdRequest companyId);

        /// <summary>
        /// Looks an account up from a UserInfo rather than from an id.
        /// </summary>
        AccountDto GetAccountByLogin(UserInfo userInfo);

        AccountExtraDataDto GetAccountExtraData(ObjectIdRequest accountId);

        AccountExtraDataDto GetCurrentAccountExtraData();


        /// <summary>
        /// Account creation and update each have two overloads: one takes a bare AccountDto and the
        /// other a SaveAccountRequest.
        /// </summary>
        ObjectIdResponse CreateAccount(AccountDto account);

         ObjectIdResponse CreateAccount(SaveAccountRequest request);

         ObjectOperationResponse UpdateAccount(AccountDto account);

         ObjectOperationResponse UpdateAccount(SaveAccountRequest request);

         ObjectOperationResponse DeleteAccount(ObjectIdRequest accountId);

         ObjectOperationResponse DeleteAccounts(ObjectIdsRequest accountIds);

        ObjectIdResponse CreateScope(ScopeDto scope);

        ObjectOperationResponse UpdateScope(ScopeDto scope);

        ObjectOperationResponse DeleteScope(ObjectIdRequest scopeId);

        ObjectIdsResponse GetAvailableScopeIds();

        ScopeDtoCollection GetAvailableScopes();

        ScopeDtoCollection GetAssignedScopes();

        /// <summary>
        /// This overload of GetAvailableScopes takes a scope id. The parameterless form and
        /// GetAvailableScopeIds take no argument, and GetAvailableScopeIds returns ids only.
        /// </summary>
        ScopeDtoCollection GetAvailableScopes(ObjectIdRequest scopeId);

        ScopeDtoCollection GetAccountAvailableScopes(ObjectIdRequest accountId);

        ObjectIdResponse CreatePosition(PositionDto position);

        ObjectOperationResponse UpdatePosition(PositionDto position);

        ObjectOperationResponse DeletePosition(ObjectIdRequest positionId);

        ObjectOperationResponse AssignPositionScopes(PositionScopesAssignment assignment);

        ScopeDtoCollection GetPositionAvailableScopes(ObjectIdRequest positionId);

        ScopeDtoCollection GetPositionAssignedScopes(ObjectIdRequest positionId);

        PositionDtoCollection GetAvailablePositions();

        PositionDtoCollection GetAccountAssignedPositions(ObjectIdRequest accountId);

        PositionDtoCollection GetCurrentAccountAssignedPositions();

        AccountDtoCollection GetPositionAssignedAccounts(ObjectIdRequest positionId);

        ObjectOperationResponse AssignAccountPositions(AccountPositionsAssignment assignment);

        /// <summary>
        /// These two return OnlineAccountDto collections, as the WithStatus forms of
        /// GetPositionAssignedAccounts and GetCompanyAndChildrenAccounts.
        /// </summary>
        OnlineAccountDtoCollection GetPositionAssignedAccountsWithStatus(ObjectIdRequest positionId);

        OnlineAccountDtoCollection GetCompanyAndChildrenAccountsWithStatus(ObjectIdRequest companyId);
    }
}
