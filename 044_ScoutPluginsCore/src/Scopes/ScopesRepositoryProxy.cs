/*
 * Implements IScopesRepository as a client-side proxy that forwards every call through an
 * ICommunicator to a remote handler, naming the operation as a string. Most methods take the same
 * path: encode the argument to Base64 with CustomSerializer.Instance and a writer for the
 * argument's type, send it with the handler and operation name, then decode the returned string
 * with a reader for the result's type. Calls without an argument use the shorter Send overload,
 * and CheckLogin passes its raw string unencoded. The proxy's only state is the communicator, set
 * once in the constructor, and the reader and writer instances that every call shares.
 */
using System;
using Scout.Infrastructure.Authorization;
using Scout.Infrastructure.Authorization.Serialization;
using Scout.Infrastructure.Net.Communication;
using Scout.Infrastructure.Repositories;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.ObjectOperations;
using Scout.Plugins.Core.ObjectOperations.Serialization;
using Scout.Plugins.Core.Accounts;
using Scout.Plugins.Core.Accounts.Serialization;
using Scout.Plugins.Core.Positions;
using Scout.Plugins.Core.Positions.Serialization;
using Scout.Plugins.Core.Scopes.Serialization;

namespace Scout.Plugins.Core.Scopes
{
    /// <summary>
    /// Each method's operation string must match what the remote handler expects, and its reader
    /// must match the declared return type, since the decoder is picked by result type rather than
    /// by operation.
    /// </summary>
    public class ScopesRepositoryProxy : IScopesRepository
    {
        #region Constants

        /// <summary>
        /// Routing key passed as the first argument of every Send, so changing it redirects all
        /// operations at once.
        /// </summary>
        private const string Handler = "ScopesRepository";

        #endregion

        #region Members

        /// <summary>
        /// Set once in the constructor and never null afterwards, so no method checks it again.
        /// </summary>
        private readonly ICommunicator _communicator;

        /// <summary>
        /// Encodes both AccountDto and SaveAccountRequest payloads; the account overloads of create
        /// and update differ only in the operation name they send.
        /// </summary>
        private readonly AccountsWriter _accountWriter = new AccountsWriter();
        /// <summary>
        /// Decodes every account-shaped result, including UsersCountingInfo,
        /// AccountPreviewCollectionDto and OnlineAccountDtoCollection.
        /// </summary>
        private readonly AccountsReader _accountReader = new AccountsReader();
        /// <summary>
        /// Used only by GetAccountByLogin to encode a UserInfo.
        /// </summary>
        private readonly AuthorizationWriter _authorizationWriter = new AuthorizationWriter();
        
        /// <summary>
        /// Encodes PositionDto for create and update.
        /// </summary>
        private readonly PositionsWriter _positionWriter = new PositionsWriter();
        /// <summary>
        /// Decodes PositionDtoCollection and PositionScopesDtoCollection.
        /// </summary>
        private readonly PositionsReader _positionReader = new PositionsReader();

        /// <summary>
        /// Encodes ScopeDto and also both assignment types, PositionScopesAssignment and
        /// AccountPositionsAssignment.
        /// </summary>
        private readonly ScopesWriter _scopeWriter = new ScopesWriter();
        /// <summary>
        /// Decodes every ScopeDtoCollection result.
        /// </summary>
        private readonly ScopesReader _scopeReader = new ScopesReader();

        /// <summary>
        /// Decodes the generic outcome types ObjectOperationResponse, ObjectIdResponse and
        /// ObjectIdsResponse, whatever entity the operation touched.
        /// </summary>
        private readonly ObjectOperationsReader _objectRequestReader = new ObjectOperationsReader();
        /// <summary>
        /// Encodes the identifier requests, ObjectIdRequest and ObjectIdsRequest, that most lookups
        /// and deletes send.
        /// </summary>
        private readonly ObjectOperationsWriter _objectRequestWriter = new ObjectOperationsWriter();
        #endregion

        #region Constructor
        /// <summary>
        /// Rejects a null communicator at once, so a missing dependency fails at construction
        /// rather than on the first remote call.
        /// </summary>
        public ScopesRepositoryProxy(ICommunicator communicator)
        {
            if (communicator == null)
                throw new ArgumentNullException("communicator");

            _communicator = communicator;
        }

        #endregion

        #region Methods

        /// <summary>
        /// The login goes out as a plain string without Base64 encoding, unlike the typed requests;
        /// only the reply is decoded.
        /// </summary>
        public ObjectOperationResponse CheckLogin(string login)
        {
            var response = _communicator.Send(Handler, "CheckLogin",login);
            return CustomSerializer.Instance.DeserializeBase64<ObjectOperationResponse>(_objectRequestReader, response);
        }

        /// <summary>
        /// Typical request round trip: encode the id with the object request writer, send
        /// "GetAccount", decode the reply as an AccountDto.
        /// </summary>
        public AccountDto GetAccount(ObjectIdRequest accountId)
        {
            var request = CustomSerializer.Instance.SerializeBase64(_objectRequestWriter, accountId);
            var response = _communicator.Send(Handler, "GetAccount", request);
            return CustomSerializer.Instance.DeserializeBase64<AccountDto>(_accountReader, response);
        }

        /// <summary>
        /// The operation string "GetAdditionalAccountInfo" drops the Dto suffix of the method name,
        /// so the two must not be aligned by renaming.
        /// </summary>
        public AccountAdditionalInfoDto GetAdditionalAccountInfoDto(ObjectIdRequest accountId)
        {
            var request = CustomSerializer.Instance.SerializeBase64(_objectRequestWriter, accountId);
            var response = _communicator.Send(Handler, "GetAdditionalAccountInfo", request);
            return CustomSerializer.Instance.DeserializeBase64<AccountAdditionalInfoDto>(_accountReader, response);
        }

        /// <summary>
        /// Sends no payload; the reply is decoded with the account reader.
        /// </summary>
        public UsersCountingInfo GetUsersCountingInfo()
        {
            var response = _communicator.Send(Handler, "GetUsersCountingInfo");
            return CustomSerializer.Instance.DeserializeBase64<UsersCountingInfo>(_accountReader, response);
        }

        /// <summary>
        /// Sends no payload and decodes an AccountDtoCollection, as does GetAllAccounts.
        /// </summary>
        public AccountDtoCollection GetAdministrators()
        {
            var response = _communicator.Send(Handler, "GetAdministrators");
            return CustomSerializer.Instance.DeserializeBase64<AccountDtoCollection>(_accountReader, response);
        }

        public AccountDtoCollection GetAllAccounts()
        {
            var response = _communicator.Send(Handler, "GetAllAccounts");
            return CustomSerializer.Instance.DeserializeBase64<AccountDtoCollection>(_accountReader, response);
        }

        /// <summary>
        /// Returns previews decoded by the account reader rather than full AccountDto objects.
        /// </summary>
        public AccountPreviewCollectionDto GetAccountPreviews()
        {
            var response = _communicator.Send(Handler, "GetAccountPreviews");
            return CustomSerializer.Instance.DeserializeBase64<AccountPreviewCollectionDto>(_accountReader, response);
        }

        /// <summary>
        /// Sends the company id under "GetCompanyAccounts"; the next method sends the same id under
        /// a different operation name.
        /// </summary>
        public AccountDtoCollection GetCompanyAccounts(ObjectIdRequest companyId)
        {
            var request = CustomSerializer.Instance.SerializeBase64(_objectRequestWriter, companyId);

            var response = _communicator.Send(Handler, "GetCompanyAccounts", request);
            return CustomSerializer.Instance.DeserializeBase64<AccountDtoCollection>(_accountReader, response);
        }

        /// <summary>
        /// Same payload as GetCompanyAccounts; only the operation name differs.
        /// </summary>
        public AccountDtoCollection GetCompanyAndChildrenAccounts(ObjectIdRequest companyId)
        {
            var request = CustomSerializer.Instance.SerializeBase64(_objectRequestWriter, companyId);

            var response = _communicator.Send(Handler, "GetCompanyAndChildrenAccounts", request);
            return CustomSerializer.Instance.DeserializeBase64<AccountDtoCollection>(_accountReader, response);
        }

        /// <summary>
        /// The only call encoded with the authorization writer, since its argument is a UserInfo
        /// rather than an id.
        /// </summary>
        public AccountDto GetAccountByLogin(UserInfo userInfo)
        {
            var request = CustomSerializer.Instance.SerializeBase64(_authorizationWriter, userInfo);

            var response = _communicator.Send(Handler, "GetAccountByLogin", request);
            return CustomSerializer.Instance.DeserializeBase64<AccountDto>(_accountReader, response);
        }

        /// <summary>
        /// Sends an account id; GetCurrentAccountExtraData below sends none and decodes the same
        /// result type.
        /// </summary>
        public AccountExtraDataDto GetAccountExtraData(ObjectIdRequest accountId)
        {
            var request = CustomSerializer.Instance.SerializeBase64(_objectRequestWriter, accountId);

            var response = _communicator.Send(Handler, "GetAccountExtraData", request);
            return CustomSerializer.Instance.DeserializeBase64<AccountExtraDataDto>(_accountReader, response);
        }

        /// <summary>
        /// Sends no identifier, so the proxy itself never states which account is meant.
        /// </summary>
        public AccountExtraDataDto GetCurrentAccountExtraData()
        {
            var response = _communicator.Send(Handler, "GetCurrentAccountExtraData");
            return CustomSerializer.Instance.DeserializeBase64<AccountExtraDataDto>(_accountReader, response);
        }

        /// <summary>
        /// Result is an ObjectIdResponse, so it is decoded with the object request reader even
        /// though the payload went through the account writer.
        /// </summary>
        public ObjectIdResponse CreateAccount(AccountDto account)
        {
            var request = CustomSerializer.Instance.SerializeBase64(_accountWriter, account);
            var response = _communicator.Send(Handler, "CreateAccount", request);
            return CustomSerializer.Instance.DeserializeBase64<ObjectIdResponse>(_objectRequestReader, response);
        }

        /// <summary>
        /// Overload on SaveAccountRequest that goes out as "CreateAccountWithAdditionalInfo"; the
        /// overload chosen by argument type decides the operation string.
        /// </summary>
        public ObjectIdResponse CreateAccount(SaveAccountRequest request)
        {
            var requestBody = CustomSerializer.Instance.SerializeBase64(_accountWriter, request);
            var response = _communicator.Send(Handler, "CreateAccountWithAdditionalInfo", requestBody);
            return CustomSerializer.Instance.DeserializeBase64<ObjectIdResponse>(_objectRequestReader, response);
        }

        /// <summary>
        /// Returns an ObjectOperationResponse rather than an id, since no new object is created.
        /// </summary>
        public ObjectOperationResponse UpdateAccount(AccountDto account)
        {
            var request = CustomSerializer.Instance.SerializeBase64(_accountWriter, account);
            var response = _communicator.Send(Handler, "UpdateAccount", request);
            return CustomSerializer.Instance.DeserializeBase64<ObjectOperationResponse>(_objectRequestReader, response);
        }

        /// <summary>
        /// Overload on SaveAccountRequest, sent as "UpdateAccountWithAdditionalInfo".
        /// </summary>
        public ObjectOperationResponse UpdateAccount(SaveAccountRequest request)
        {
            var requestbody = CustomSerializer.Instance.SerializeBase64(_accountWriter, request);
            var response = _communicator.Send(Handler, "UpdateAccountWithAdditionalInfo", requestbody);
            return CustomSerializer.Instance.DeserializeBase64<ObjectOperationResponse>(_objectRequestReader, response);
        }

        /// <summary>
        /// Deletes one account by id; DeleteAccounts below takes an ObjectIdsRequest and sends
        /// "DeleteAccounts".
        /// </summary>
        public ObjectOperationResponse DeleteAccount(ObjectIdRequest accountId)
        {
            var request = CustomSerializer.Instance.SerializeBase64(_objectRequestWriter, accountId);
            var response = _communicator.Send(Handler, "DeleteAccount", request);
            return CustomSerializer.Instance.DeserializeBase64<ObjectOperationResponse>(_objectRequestReader, response);
        }

        /// <summary>
        /// The whole id set goes out in a single Send, so there is one response for the batch.
        /// </summary>
        public ObjectOperationResponse DeleteAccounts(ObjectIdsRequest accountIds)
        {
            var request = CustomSerializer.Instance.SerializeBase64(_objectRequestWriter, accountIds);
            var response = _communicator.Send(Handler, "DeleteAccounts", request);
            return CustomSerializer.Instance.DeserializeBase64<ObjectOperationResponse>(_objectRequestReader, response);
        }

        /// <summary>
        /// Same create pattern as accounts: scope writer out, ObjectIdResponse decoded by the
        /// object request reader.
        /// </summary>
        public ObjectIdResponse CreateScope(ScopeDto scope)
        {
            var request = CustomSerializer.Instance.SerializeBase64(_scopeWriter, scope);
            var response = _communicator.Send(Handler, "CreateScope", request);
            return CustomSerializer.Instance.DeserializeBase64<ObjectIdResponse>(_objectRequestReader, response);
        }

        public ObjectOperationResponse UpdateScope(ScopeDto scope)
        {
            var request = CustomSerializer.Instance.SerializeBase64(_scopeWriter, scope);
            var response = _communicator.Send(Handler, "UpdateScope", request);
            return CustomSerializer.Instance.DeserializeBase64<ObjectOperationResponse>(_objectRequestReader, response);
        }

        /// <summary>
        /// Delete takes only an id, so the object request writer encodes it.
        /// </summary>
        public ObjectOperationResponse DeleteScope(ObjectIdRequest scopeId)
        {
            var request = CustomSerializer.Instance.SerializeBase64(_objectRequestWriter, scopeId);
            var response = _communicator.Send(Handler, "DeleteScope", request);
            return CustomSerializer.Instance.DeserializeBase64<ObjectOperationResponse>(_objectRequestReader, response);
        }

        /// <summary>
        /// The argumentless overload sends "GetAvailableScopes"; the overload taking an id sends
        /// "GetAvailableScopesWithId".
        /// </summary>
        public ScopeDtoCollection GetAvailableScopes()
        {
            var response = _communicator.Send(Handler, "GetAvailableScopes");
            return CustomSerializer.Instance.DeserializeBase64<ScopeDtoCollection>(_scopeReader, response);
        }

        /// <summary>
        /// Returns only identifiers, decoded with the object request reader instead of the scope
        /// reader.
        /// </summary>
        public ObjectIdsResponse GetAvailableScopeIds()
        {
            var response = _communicator.Send(Handler, "GetAvailableScopeIds");
            return CustomSerializer.Instance.DeserializeBase64<ObjectIdsResponse>(_objectRequestReader, response);
        }

        /// <summary>
        /// Sends no payload; the result is a ScopeDtoCollection.
        /// </summary>
        public ScopeDtoCollection GetAssignedScopes()
        {
            var response = _communicator.Send(Handler, "GetAssignedScopes");
            return CustomSerializer.Instance.DeserializeBase64<ScopeDtoCollection>(_scopeReader, response);
        }

        /// <summary>
        /// Distinct operation string "GetAvailableScopesWithId" keeps this overload apart from the
        /// argumentless one on the remote side.
        /// </summary>
        public ScopeDtoCollection GetAvailableScopes(ObjectIdRequest scopeId)
        {
            var request = CustomSerializer.Instance.SerializeBase64(_objectRequestWriter, scopeId);
            var response = _communicator.Send(Handler, "GetAvailableScopesWithId", request);
            return CustomSerializer.Instance.DeserializeBase64<ScopeDtoCollection>(_scopeReader, response);
        }

        /// <summary>
        /// Sends an account id; the result is a scope collection, decoded by the scope reader.
        /// </summary>
        public ScopeDtoCollection GetAccountAvailableScopes(ObjectIdRequest accountId)
        {
            var request = CustomSerializer.Instance.SerializeBase64(_objectRequestWriter, accountId);

            var response = _communicator.Send(Handler, "GetAccountAvailableScopes", request);
            return CustomSerializer.Instance.DeserializeBase64<ScopeDtoCollection>(_scopeReader, response);
        }

        /// <summary>
        /// Position create mirrors scope create: position writer out, ObjectIdResponse back.
        /// </summary>
        public ObjectIdResponse CreatePosition(PositionDto position)
        {
            var request = CustomSerializer.Instance.SerializeBase64(_positionWriter, position);
            var response = _communicator.Send(Handler, "CreatePosition", request);
            return CustomSerializer.Instance.DeserializeBase64<ObjectIdResponse>(_objectRequestReader, response);
        }

        public ObjectOperationResponse UpdatePosition(PositionDto position)
        {
            var request = CustomSerializer.Instance.SerializeBase64(_positionWriter, position);
            var response = _communicator.Send(Handler, "UpdatePosition", request);
            return CustomSerializer.Instance.DeserializeBase64<ObjectOperationResponse>(_objectRequestReader, response);
        }

        /// <summary>
        /// Sends the position id through the object request writer.
        /// </summary>
        public ObjectOperationResponse DeletePosition(ObjectIdRequest positionId)
        {
            var request = CustomSerializer.Instance.SerializeBase64(_objectRequestWriter, positionId);
            var response = _communicator.Send(Handler, "DeletePosition", request);
            return CustomSerializer.Instance.DeserializeBase64<ObjectOperationResponse>(_objectRequestReader, response);
        }

        /// <summary>
        /// The assignment payload is encoded with the scope writer, not the position writer.
        /// </summary>
        public ObjectOperationResponse AssignPositionScopes(PositionScopesAssignment assignment)
        {
            var request = CustomSerializer.Instance.SerializeBase64(_scopeWriter, assignment);
            var response = _communicator.Send(Handler, "AssignPositionScopes", request);
            return CustomSerializer.Instance.DeserializeBase64<ObjectOperationResponse>(_objectRequestReader, response);
        }

        /// <summary>
        /// Sends a position id and decodes a ScopeDtoCollection, like GetPositionAssignedScopes
        /// below but with a different operation name.
        /// </summary>
        public ScopeDtoCollection GetPositionAvailableScopes(ObjectIdRequest positionId)
        {
            var request = CustomSerializer.Instance.SerializeBase64(_objectRequestWriter, positionId);
            var response = _communicator.Send(Handler, "GetPositionAvailableScopes", request);
            return CustomSerializer.Instance.DeserializeBase64<ScopeDtoCollection>(_scopeReader, response);
        }

        /// <summary>
        /// Sends no payload; the result is decoded with the position reader as a
        /// PositionScopesDtoCollection.
        /// </summary>
        public PositionScopesDtoCollection GetAvailablePositionsScopes()
        {
            var response = _communicator.Send(Handler, "GetAvailablePositionsScopes");
            return CustomSerializer.Instance.DeserializeBase64<PositionScopesDtoCollection>(_positionReader, response);
        }

        public ScopeDtoCollection GetPositionAssignedScopes(ObjectIdRequest positionId)
        {
            var request = CustomSerializer.Instance.SerializeBase64(_objectRequestWriter, positionId);
            var response = _communicator.Send(Handler, "GetPositionAssignedScopes", request);
            return CustomSerializer.Instance.DeserializeBase64<ScopeDtoCollection>(_scopeReader, response);
        }

        /// <summary>
        /// Sends no payload and decodes a PositionDtoCollection.
        /// </summary>
        public PositionDtoCollection GetAvailablePositions()
        {
            var response = _communicator.Send(Handler, "GetAvailablePositions");
            return CustomSerializer.Instance.DeserializeBase64<PositionDtoCollection>(_positionReader, response);
        }

        /// <summary>
        /// Takes an explicit account id; GetCurrentAccountAssignedPositions below sends none.
        /// </summary>
        public PositionDtoCollection GetAccountAssignedPositions(ObjectIdRequest accountId)
        {
            var request = CustomSerializer.Instance.SerializeBase64(_objectRequestWriter, accountId);

            var response = _communicator.Send(Handler, "GetAccountAssignedPositions", request);
            return CustomSerializer.Instance.DeserializeBase64<PositionDtoCollection>(_positionReader, response);
        }

        public PositionDtoCollection GetCurrentAccountAssignedPositions()
        {
            var response = _communicator.Send(Handler, "GetCurrentAccountAssignedPositions");
            return CustomSerializer.Instance.DeserializeBase64<PositionDtoCollection>(_positionReader, response);
        }

        /// <summary>
        /// Sends a position id but decodes accounts, so the account reader handles the reply.
        /// </summary>
        public AccountDtoCollection GetPositionAssignedAccounts(ObjectIdRequest positionId)
        {
            var request = CustomSerializer.Instance.SerializeBase64(_objectRequestWriter, positionId);

            var response = _communicator.Send(Handler, "GetPositionAssignedAccounts", request);
            return CustomSerializer.Instance.DeserializeBase64<AccountDtoCollection>(_accountReader, response);
        }

        /// <summary>
        /// Like AssignPositionScopes, this assignment is encoded with the scope writer.
        /// </summary>
        public ObjectOperationResponse AssignAccountPositions(AccountPositionsAssignment assignment)
        {
            var request = CustomSerializer.Instance.SerializeBase64(_scopeWriter, assignment);
            var response = _communicator.Send(Handler, "AssignAccountPositions", request);
            return CustomSerializer.Instance.DeserializeBase64<ObjectOperationResponse>(_objectRequestReader, response);
        }

        /// <summary>
        /// Same request as GetPositionAssignedAccounts, but decoded as OnlineAccountDtoCollection
        /// under its own operation name.
        /// </summary>
        public OnlineAccountDtoCollection GetPositionAssignedAccountsWithStatus(ObjectIdRequest positionId)
        {
            var request = CustomSerializer.Instance.SerializeBase64(_objectRequestWriter, positionId);
            var response = _communicator.Send(Handler, "GetPositionAssignedAccountsWithStatus", request);
            return CustomSerializer.Instance.DeserializeBase64<OnlineAccountDtoCollection>(_accountReader, response);
        }

        /// <summary>
        /// Status-bearing counterpart of GetCompanyAndChildrenAccounts; the payload is identical
        /// and only the operation name and result type change.
        /// </summary>
        public OnlineAccountDtoCollection GetCompanyAndChildrenAccountsWithStatus(ObjectIdRequest companyId)
        {
            var request = CustomSerializer.Instance.SerializeBase64(_objectRequestWriter, companyId);
            var response = _communicator.Send(Handler, "GetCompanyAndChildrenAccountsWithStatus", request);
            return CustomSerializer.Instance.DeserializeBase64<OnlineAccountDtoCollection>(_accountReader, response);
        }

        #endregion
    }
}
