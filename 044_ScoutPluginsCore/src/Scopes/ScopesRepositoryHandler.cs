/*
 * Exposes an IScopesRepository over a communicator channel, where each incoming message names a
 * method and carries its argument as a Base64 string. Handle switches on the method name and hands
 * the argument to a matching private method. Most of these decode the argument with the reader for
 * its type, make one repository call, and encode the result with the writer for the result type,
 * all through the shared CustomSerializer.Instance. The readers and writers are fields created
 * once per handler, so every message handled by one instance reuses the same objects. A method
 * name with no matching case yields null instead of an exception.
 */
using System;
using Scout.Infrastructure.Net.Communication;
using Scout.Infrastructure.Serialization;
using Scout.Infrastructure.Authorization;
using Scout.Infrastructure.Authorization.Serialization;
using Scout.Plugins.Core.Accounts;
using Scout.Plugins.Core.Accounts.Serialization;
using Scout.Plugins.Core.Positions;
using Scout.Plugins.Core.Positions.Serialization;
using Scout.Plugins.Core.ObjectOperations;
using Scout.Plugins.Core.ObjectOperations.Serialization;
using Scout.Plugins.Core.Scopes.Serialization;

namespace Scout.Plugins.Core.Scopes
{
    /// <summary>
    /// The repository is set once in the constructor and never replaced, so every message handled
    /// by one instance reaches the same repository.
    /// </summary>
    public class ScopesRepositoryHandler : ICommunicatorMessageHandler
    {
        private readonly IScopesRepository _scopesRepository;
        /// <summary>
        /// Public name constant for this handler. Because it is const, its value is copied into any
        /// assembly that reads it at compile time, so changing it means rebuilding those callers as
        /// well.
        /// </summary>
        public const string HandlerName = "ScopesRepository";
        
        /// <summary>
        /// One reader or writer exists for each message family: accounts, authorization, positions,
        /// scopes and object operations. The one a method passes to CustomSerializer decides how
        /// its bytes are read or written, so a new method must use the same reader or writer as the
        /// existing methods that handle the same type.
        /// </summary>
        private readonly AccountsWriter _accountWriter = new AccountsWriter();
        private readonly AccountsReader _accountReader = new AccountsReader();
        private readonly AuthorizationReader _authorizationReader = new AuthorizationReader();
        private readonly PositionsWriter _positionWriter = new PositionsWriter();
        private readonly PositionsReader _positionReader = new PositionsReader();
        private readonly ScopesWriter _scopeWriter = new ScopesWriter();
        private readonly ScopesReader _scopeReader = new ScopesReader();
        private readonly ObjectOperationsReader _objectRequestReader = new ObjectOperationsReader();
        private readonly ObjectOperationsWriter _objectRequestWriter = new ObjectOperationsWriter();

        /// <summary>
        /// Rejects a null repository here so that no dispatched method can fail later on a null
        /// _scopesRepository.
        /// </summary>
        public ScopesRepositoryHandler(IScopesRepository scopesRepository)
        {
            if (scopesRepository == null)
            {
                throw new ArgumentNullException("scopesRepository");
            }
            _scopesRepository = scopesRepository;
        }
        /// <summary>
        /// Returns the Base64 reply for the named method. The communicator parameter is not used by
        /// any branch. C# string switches compare ordinally, so the method name must match a case
        /// exactly, including letter case; "checklogin" falls through to the default branch.
        /// </summary>
        public string Handle(ICommunicator communicator, CommunicatorMessage message)
        {
           // Methods without an argument ignore message.Argument completely, so a caller may send
           // anything, including null, for them.
           switch (message.Method)
            {
                case "CheckLogin":
                    return CheckLogin(message.Argument);
                case "GetAdministrators":
                    return GetAdministrators();
                case "GetAccount":
                    return GetAccount(message.Argument);
                case "GetAdditionalAccountInfo":
                    return GetAdditionalAccountInfo(message.Argument);
                case "GetAllAccounts":
                    return GetAllAccounts();
                case "GetAccountPreviews":
                    return GetAccountPreviews();
                case "GetCompanyAccounts":
                    return GetCompanyAccounts(message.Argument);
                case "GetCompanyAndChildrenAccounts":
                    return GetCompanyAndChildrenAccounts(message.Argument);
                case "GetAccountByLogin":
                    return GetAccountByLogin(message.Argument);
                case "GetAccountExtraData":
                    return GetAccountExtraData(message.Argument);
                case "GetCurrentAccountExtraData":
                    return GetCurrentAccountExtraData();
                case "CreateAccount":
                    return CreateAccount(message.Argument);
                case "CreateAccountWithAdditionalInfo":
                    return CreateAccountWithAdditionalInfo(message.Argument);
                case "UpdateAccount":
                    return UpdateAccount(message.Argument);
                case "UpdateAccountWithAdditionalInfo":
                    return UpdateAccountWithAdditionalInfo(message.Argument);
                case "DeleteAccount":
                    return DeleteAccount(message.Argument);
                case "DeleteAccounts":
                    return DeleteAccounts(message.Argument);
                case "GetUsersCountingInfo":
                    return GetUsersCountingInfo();
                case "CreateScope":
                    return CreateScope(message.Argument);
                case "UpdateScope":
                    return UpdateScope(message.Argument);
                case "DeleteScope":
                    return DeleteScope(message.Argument);
                case "GetAvailableScopeIds":
                    return GetAvailableScopeIds();
                case "GetAvailableScopes":
                    return GetAvailableScopes();
                case "GetAssignedScopes":
                    return GetAssignedScopes();
                // This wire name maps to the one-argument overload of GetAvailableScopes, while
                // "GetAvailableScopes" maps to the overload with no argument. The two names keep
                // the two overloads apart on the wire.
                case "GetAvailableScopesWithId":
                    return GetAvailableScopes(message.Argument);
                case "GetAccountAvailableScopes":
                    return GetAccountAvailableScopes(message.Argument);
                case "CreatePosition":
                    return CreatePosition(message.Argument);
                case "UpdatePosition":
                    return UpdatePosition(message.Argument);
                case "DeletePosition":
                    return DeletePosition(message.Argument);
                case "AssignPositionScopes":
                    return AssignPositionScopes(message.Argument);
                case "GetPositionAvailableScopes":
                    return GetPositionAvailableScopes(message.Argument);
                case "GetPositionAssignedScopes":
                    return GetPositionAssignedScopes(message.Argument);
                case "GetAvailablePositions":
                    return GetAvailablePositions();
                case "GetAccountAssignedPositions":
                    return GetAccountAssignedPositions(message.Argument);
                case "GetCurrentAccountAssignedPositions":
                    return GetCurrentAccountAssignedPositions();
                case "GetPositionAssignedAccounts":
                    return GetPositionAssignedAccounts(message.Argument);
                case "AssignAccountPositions":
                    return AssignAccountPositions(message.Argument);
                case "GetPositionAssignedAccountsWithStatus":
                    return GetPositionAssignedAccountsWithStatus(message.Argument);
                case "GetCompanyAndChildrenAccountsWithStatus":
                    return GetCompanyAndChildrenAccountsWithStatus(message.Argument);
                // An unrecognised method name returns null rather than throwing, so the caller
                // receives no reply body instead of an error.
                default:
                    return null;
            }
        }

        
        /// <summary>
        /// This is the only method that passes the raw argument string straight to the repository
        /// without decoding it first. Its reply is still encoded as an ObjectOperationResponse with
        /// the object operations writer.
        /// </summary>
        private string CheckLogin(string argumentStr)
        {
            ObjectOperationResponse response = this._scopesRepository.CheckLogin(argumentStr);
            return CustomSerializer.Instance.SerializeBase64<ObjectOperationResponse>(_objectRequestWriter, response);
        }

        /// <summary>
        /// Takes no argument. The repository result is encoded with the account writer.
        /// </summary>
        private string GetAdministrators()
        {
            var result = _scopesRepository.GetAdministrators();

            return CustomSerializer.Instance.SerializeBase64(_accountWriter, result);
        }

        /// <summary>
        /// Shows the common shape of the methods below: the id is decoded with the object
        /// operations reader, since ObjectIdRequest belongs to that family, and the repository
        /// result is encoded with the writer for its own family.
        /// </summary>
        private string GetAccount(string argumentStr)
        {
            ObjectIdRequest request = CustomSerializer.Instance.DeserializeBase64<ObjectIdRequest>(_objectRequestReader, argumentStr);

            var result = _scopesRepository.GetAccount(request);

            return CustomSerializer.Instance.SerializeBase64(_accountWriter, result);
        }

        /// <summary>
        /// The repository method called here is GetAdditionalAccountInfoDto, even though the wire
        /// name has no Dto suffix. Its result goes through the account writer.
        /// </summary>
        private string GetAdditionalAccountInfo(string argumentStr)
        {
            ObjectIdRequest request = CustomSerializer.Instance.DeserializeBase64<ObjectIdRequest>(_objectRequestReader, argumentStr);

            var result = _scopesRepository.GetAdditionalAccountInfoDto(request);

            return CustomSerializer.Instance.SerializeBase64(_accountWriter, result);
        }   

        /// <summary>
        /// Both this method and GetAccountPreviews take no argument. Each sends its repository
        /// result through the account writer.
        /// </summary>
        private string GetAllAccounts()
        {
            var result = _scopesRepository.GetAllAccounts();

            return CustomSerializer.Instance.SerializeBase64(_accountWriter, result);
        }
        
        private string GetAccountPreviews()
        {
            var result = _scopesRepository.GetAccountPreviews();

            return CustomSerializer.Instance.SerializeBase64(_accountWriter, result);
        }

        /// <summary>
        /// GetCompanyAccounts and GetCompanyAndChildrenAccounts differ only in the repository
        /// method they call. Both decode an ObjectIdRequest and return an AccountDtoCollection
        /// through the account writer.
        /// </summary>
        private string GetCompanyAccounts(string argumentStr)
        {
            ObjectIdRequest request = CustomSerializer.Instance.DeserializeBase64<ObjectIdRequest>(_objectRequestReader, argumentStr);

            AccountDtoCollection result = _scopesRepository.GetCompanyAccounts(request);

            return CustomSerializer.Instance.SerializeBase64(_accountWriter, result);
        }

        private string GetCompanyAndChildrenAccounts(string argumentStr)
        {
            ObjectIdRequest request = CustomSerializer.Instance.DeserializeBase64<ObjectIdRequest>(_objectRequestReader, argumentStr);

            AccountDtoCollection result = _scopesRepository.GetCompanyAndChildrenAccounts(request);

            return CustomSerializer.Instance.SerializeBase64(_accountWriter, result);
        }

        /// <summary>
        /// This is the only method that uses the authorization reader. Its argument is decoded as a
        /// UserInfo, not as an id request, and the single AccountDto found goes back through the
        /// account writer.
        /// </summary>
        private string GetAccountByLogin(string argumentStr)
        {
            UserInfo authorizationDto = CustomSerializer.Instance.DeserializeBase64<UserInfo>(_authorizationReader, argumentStr);

            AccountDto result = _scopesRepository.GetAccountByLogin(authorizationDto);

            return CustomSerializer.Instance.SerializeBase64(_accountWriter, result);
        }

        /// <summary>
        /// Decodes an id and returns an AccountExtraDataDto through the account writer.
        /// </summary>
        private string GetAccountExtraData(string argumentStr)
        {
            ObjectIdRequest request = CustomSerializer.Instance.DeserializeBase64<ObjectIdRequest>(_objectRequestReader, argumentStr);

            AccountExtraDataDto result = _scopesRepository.GetAccountExtraData(request);

            return CustomSerializer.Instance.SerializeBase64(_accountWriter, result);
        }

        /// <summary>
        /// Takes no argument, so which account counts as current is decided inside the repository
        /// and not by the message.
        /// </summary>
        private string GetCurrentAccountExtraData()
        {
            var result = _scopesRepository.GetCurrentAccountExtraData();

            return CustomSerializer.Instance.SerializeBase64(_accountWriter, result);
        }

        /// <summary>
        /// Like every create, update, delete and assign method here, this one reads the argument
        /// with its family's reader but always writes the reply with the object operations writer.
        /// </summary>
        private string CreateAccount(string argumentStr)
        {
            AccountDto accountDto = CustomSerializer.Instance.DeserializeBase64<AccountDto>(_accountReader, argumentStr);

            var response = _scopesRepository.CreateAccount(accountDto);

            return CustomSerializer.Instance.SerializeBase64(_objectRequestWriter, response);
        }

        /// <summary>
        /// Decodes a SaveAccountRequest with the account reader. It then calls the CreateAccount
        /// overload that takes that type, so the argument's type alone selects the overload, as it
        /// also does in UpdateAccountWithAdditionalInfo.
        /// </summary>
        private string CreateAccountWithAdditionalInfo(string argumentStr)
        {
            SaveAccountRequest request = CustomSerializer.Instance.DeserializeBase64<SaveAccountRequest>(_accountReader, argumentStr);

            var response = _scopesRepository.CreateAccount(request);

            return CustomSerializer.Instance.SerializeBase64(_objectRequestWriter, response);
        }

        /// <summary>
        /// Decodes a full AccountDto and returns the repository's ObjectOperationResponse.
        /// </summary>
        private string UpdateAccount(string argumentStr)
        {
            AccountDto accountDtoDto = CustomSerializer.Instance.DeserializeBase64<AccountDto>(_accountReader, argumentStr);

            ObjectOperationResponse response = _scopesRepository.UpdateAccount(accountDtoDto);

            return CustomSerializer.Instance.SerializeBase64(_objectRequestWriter, response);
        }

        /// <summary>
        /// Update counterpart of CreateAccountWithAdditionalInfo. It calls the UpdateAccount
        /// overload that takes a SaveAccountRequest.
        /// </summary>
        private string UpdateAccountWithAdditionalInfo(string argumentStr)
        {
            SaveAccountRequest accountDtoDto = CustomSerializer.Instance.DeserializeBase64<SaveAccountRequest>(_accountReader, argumentStr);

            ObjectOperationResponse response = _scopesRepository.UpdateAccount(accountDtoDto);

            return CustomSerializer.Instance.SerializeBase64(_objectRequestWriter, response);
        }

        /// <summary>
        /// Deletes a single account by id. The repository's response is encoded with the object
        /// operations writer.
        /// </summary>
        private string DeleteAccount(string argumentStr)
        {
            ObjectIdRequest request = CustomSerializer.Instance.DeserializeBase64<ObjectIdRequest>(_objectRequestReader, argumentStr);

            ObjectOperationResponse response = _scopesRepository.DeleteAccount(request);

            return CustomSerializer.Instance.SerializeBase64(_objectRequestWriter, response);
        }

        /// <summary>
        /// Decodes an ObjectIdsRequest, which is the plural form, so the whole batch is handled in
        /// one repository call and answered with a single ObjectOperationResponse.
        /// </summary>
        private string DeleteAccounts(string argumentStr)
        {
           ObjectIdsRequest request = CustomSerializer.Instance.DeserializeBase64<ObjectIdsRequest>(_objectRequestReader, argumentStr);
            
            ObjectOperationResponse response = _scopesRepository.DeleteAccounts(request);

            return CustomSerializer.Instance.SerializeBase64(_objectRequestWriter, response);
        }

        /// <summary>
        /// UsersCountingInfo is encoded with the account writer, so any change to that type must
        /// stay readable by the account reader on the other side.
        /// </summary>
        private string GetUsersCountingInfo()
        {
            UsersCountingInfo ret = _scopesRepository.GetUsersCountingInfo();

            return CustomSerializer.Instance.SerializeBase64(_accountWriter, ret);
        }

        /// <summary>
        /// Scope arguments are decoded with the scope reader. The repository's response, whose type
        /// is inferred by var, is written with the object operations writer.
        /// </summary>
        private string CreateScope(string argumentStr)
        {
            ScopeDto scopeDto = CustomSerializer.Instance.DeserializeBase64<ScopeDto>(_scopeReader, argumentStr);

            var response = _scopesRepository.CreateScope(scopeDto);

            return CustomSerializer.Instance.SerializeBase64(_objectRequestWriter, response);
        }      
        
        /// <summary>
        /// Update counterpart of CreateScope. It returns an explicitly typed
        /// ObjectOperationResponse.
        /// </summary>
        private string UpdateScope(string argumentStr)
        {
            ScopeDto scopeDto = CustomSerializer.Instance.DeserializeBase64<ScopeDto>(_scopeReader, argumentStr);

            ObjectOperationResponse response = _scopesRepository.UpdateScope(scopeDto);

            return CustomSerializer.Instance.SerializeBase64(_objectRequestWriter, response);
        }

        /// <summary>
        /// Deletes a scope by id, using the same id request shape as the account and position
        /// deletes.
        /// </summary>
        private string DeleteScope(string argumentStr)
        {
             ObjectIdRequest request = CustomSerializer.Instance.DeserializeBase64<ObjectIdRequest>(_objectRequestReader, argumentStr);

            ObjectOperationResponse response = _scopesRepository.DeleteScope(request);

            return CustomSerializer.Instance.SerializeBase64(_objectRequestWriter, response);
        }

        /// <summary>
        /// Takes no argument. The result is written with the object operations writer, not the
        /// scope writer, even though it concerns scopes.
        /// </summary>
        private string GetAvailableScopeIds()
        {           
            var response =_scopesRepository.GetAvailableScopeIds();

            return CustomSerializer.Instance.SerializeBase64(_objectRequestWriter, response);
        }
        /// <summary>
        /// Takes no argument and returns a ScopeDtoCollection through the scope writer.
        /// </summary>
        private string GetAvailableScopes()
        {           
            ScopeDtoCollection scopes = _scopesRepository.GetAvailableScopes();

            return CustomSerializer.Instance.SerializeBase64(_scopeWriter, scopes);
        }

        /// <summary>
        /// Takes no argument. Returns the assigned scopes as a ScopeDtoCollection through the scope
        /// writer.
        /// </summary>
        private string GetAssignedScopes()
        {
            ScopeDtoCollection scopes = _scopesRepository.GetAssignedScopes();

            return CustomSerializer.Instance.SerializeBase64(_scopeWriter, scopes);
        }

        /// <summary>
        /// Overload reached only through "GetAvailableScopesWithId". It adds an id to the request,
        /// but the result type is the same as the overload with no argument.
        /// </summary>
        private string GetAvailableScopes(string argumentStr)
        {
            ObjectIdRequest request = CustomSerializer.Instance.DeserializeBase64<ObjectIdRequest>(_objectRequestReader, argumentStr);

            ScopeDtoCollection scopes = _scopesRepository.GetAvailableScopes(request);

            return CustomSerializer.Instance.SerializeBase64(_scopeWriter, scopes);
        }

        /// <summary>
        /// Decodes an id and passes it to GetAccountAvailableScopes. The scopes come back through
        /// the scope writer.
        /// </summary>
        private string GetAccountAvailableScopes(string argumentStr)
        {
            ObjectIdRequest request = CustomSerializer.Instance.DeserializeBase64<ObjectIdRequest>(_objectRequestReader, argumentStr);

            ScopeDtoCollection scopes = _scopesRepository.GetAccountAvailableScopes(request);

            return CustomSerializer.Instance.SerializeBase64(_scopeWriter, scopes);
        }

        /// <summary>
        /// Position arguments are decoded with the position reader. Replies are written with the
        /// object operations writer.
        /// </summary>
        private string CreatePosition(string argumentStr)
        {
            PositionDto positionDto = CustomSerializer.Instance.DeserializeBase64<PositionDto>(_positionReader, argumentStr);

            var response = _scopesRepository.CreatePosition(positionDto);

            return CustomSerializer.Instance.SerializeBase64(_objectRequestWriter, response);
        }

        /// <summary>
        /// Update counterpart of CreatePosition.
        /// </summary>
        private string UpdatePosition(string argumentStr)
        {
            PositionDto positionDto = CustomSerializer.Instance.DeserializeBase64<PositionDto>(_positionReader, argumentStr);

            ObjectOperationResponse response = _scopesRepository.UpdatePosition(positionDto);

            return CustomSerializer.Instance.SerializeBase64(_objectRequestWriter, response);
        }

        /// <summary>
        /// Deletes a position by id.
        /// </summary>
        private string DeletePosition(string argumentStr)
        {
            ObjectIdRequest request = CustomSerializer.Instance.DeserializeBase64<ObjectIdRequest>(_objectRequestReader, argumentStr);

            ObjectOperationResponse response = _scopesRepository.DeletePosition(request);

            return CustomSerializer.Instance.SerializeBase64(_objectRequestWriter, response);
        }

        /// <summary>
        /// The PositionScopesAssignment argument is decoded with the scope reader, not the position
        /// reader, so the sender must encode it with the matching scope writer.
        /// </summary>
        private string AssignPositionScopes(string argumentStr)
        {
            PositionScopesAssignment scopeAssignments = CustomSerializer.Instance.DeserializeBase64<PositionScopesAssignment>(_scopeReader, argumentStr);

            ObjectOperationResponse response = _scopesRepository.AssignPositionScopes(scopeAssignments);

            return CustomSerializer.Instance.SerializeBase64(_objectRequestWriter, response);
        }

        /// <summary>
        /// GetPositionAvailableScopes and GetPositionAssignedScopes share the same shape: an id
        /// goes in and scopes come back through the scope writer. Only the repository call differs.
        /// </summary>
        private string GetPositionAvailableScopes(string argumentStr)
        {
            ObjectIdRequest request = CustomSerializer.Instance.DeserializeBase64<ObjectIdRequest>(_objectRequestReader, argumentStr);

            ScopeDtoCollection scopes = _scopesRepository.GetPositionAvailableScopes(request);

            return CustomSerializer.Instance.SerializeBase64(_scopeWriter, scopes);
        }

        private string GetPositionAssignedScopes(string argumentStr)
        {
            ObjectIdRequest request = CustomSerializer.Instance.DeserializeBase64<ObjectIdRequest>(_objectRequestReader, argumentStr);

            ScopeDtoCollection scopes = _scopesRepository.GetPositionAssignedScopes(request);

            return CustomSerializer.Instance.SerializeBase64(_scopeWriter, scopes);
        }

        /// <summary>
        /// Takes no argument. Returns a PositionDtoCollection through the position writer.
        /// </summary>
        private string GetAvailablePositions()
        {
            PositionDtoCollection positions = _scopesRepository.GetAvailablePositions();

            return CustomSerializer.Instance.SerializeBase64(_positionWriter, positions);
        }

        /// <summary>
        /// Decodes an account id and returns that account's positions through the position writer.
        /// </summary>
        private string GetAccountAssignedPositions(string argumentStr)
        {
            ObjectIdRequest request = CustomSerializer.Instance.DeserializeBase64<ObjectIdRequest>(_objectRequestReader, argumentStr);

            PositionDtoCollection positions = _scopesRepository.GetAccountAssignedPositions(request);

            return CustomSerializer.Instance.SerializeBase64(_positionWriter, positions);
        }
        /// <summary>
        /// Takes no argument. The current account is resolved inside the repository.
        /// </summary>
        private string GetCurrentAccountAssignedPositions()
        {
            PositionDtoCollection positions = _scopesRepository.GetCurrentAccountAssignedPositions();

            return CustomSerializer.Instance.SerializeBase64(_positionWriter, positions);
        }

        /// <summary>
        /// Goes the other way from GetAccountAssignedPositions: it takes a position id and returns
        /// accounts through the account writer.
        /// </summary>
        private string GetPositionAssignedAccounts(string argumentStr)
        {
            ObjectIdRequest request = CustomSerializer.Instance.DeserializeBase64<ObjectIdRequest>(_objectRequestReader, argumentStr);

            AccountDtoCollection accounts = _scopesRepository.GetPositionAssignedAccounts(request);

            return CustomSerializer.Instance.SerializeBase64(_accountWriter, accounts);
        }

        /// <summary>
        /// The AccountPositionsAssignment argument is also decoded with the scope reader, even
        /// though it assigns positions to an account.
        /// </summary>
        private string AssignAccountPositions(string argumentStr)
        {
            AccountPositionsAssignment positionAssignments = CustomSerializer.Instance.DeserializeBase64<AccountPositionsAssignment>(_scopeReader, argumentStr);

            ObjectOperationResponse response = _scopesRepository.AssignAccountPositions(positionAssignments);

            return CustomSerializer.Instance.SerializeBase64(_objectRequestWriter, response);
        }
        /// <summary>
        /// Returns an OnlineAccountDtoCollection through the account writer. It differs from
        /// GetPositionAssignedAccounts only in the repository call and in the collection type it
        /// returns.
        /// </summary>
        private string GetPositionAssignedAccountsWithStatus(string argumentStr)
        {
            ObjectIdRequest request = CustomSerializer.Instance.DeserializeBase64<ObjectIdRequest>(_objectRequestReader, argumentStr);

            OnlineAccountDtoCollection onlineAccounts = _scopesRepository.GetPositionAssignedAccountsWithStatus(request);

            return CustomSerializer.Instance.SerializeBase64(_accountWriter, onlineAccounts);
        }
        /// <summary>
        /// Variant of GetCompanyAndChildrenAccounts that returns an OnlineAccountDtoCollection
        /// instead of an AccountDtoCollection. It uses the same id request and the same account
        /// writer.
        /// </summary>
        private string GetCompanyAndChildrenAccountsWithStatus(string argumentStr)
        {
            ObjectIdRequest request = CustomSerializer.Instance.DeserializeBase64<ObjectIdRequest>(_objectRequestReader, argumentStr);

            OnlineAccountDtoCollection onlineAccounts = _scopesRepository.GetCompanyAndChildrenAccountsWithStatus(request);

            return CustomSerializer.Instance.SerializeBase64(_accountWriter, onlineAccounts);
        }
    
    }
}
