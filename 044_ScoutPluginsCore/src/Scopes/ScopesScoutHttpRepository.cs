/*
 * Client-side access to a remote scopes service over HTTP: HttpScopesRepository builds one
 * ScoutHttpProxy on the scopes base URI, registers a reader/writer pair for each DTO it exchanges,
 * and maps each IScopesRepository call to one HTTP request. Reads go to read-only method URIs, by
 * GET when there is no argument and by POST when an id or other request travels in the body.
 * Writes go to write-only URIs, where PUT creates, POST updates and DELETE removes, often on the
 * same path. ScopeDto and its collection carry scope data, with ScopeDto translating between its
 * numeric type id and the ScopeType enum. Every method shares the one proxy and the registrations
 * made in the constructor.
 */
using Scout.Infrastructure.Authorization;
using Scout.Infrastructure.Authorization.Serialization;
using Scout.Infrastructure.Net.ScoutHttp;
using Scout.Plugins.Core.Accounts;
using Scout.Plugins.Core.Accounts.Serialization;
using Scout.Plugins.Core.ObjectOperations;
using Scout.Plugins.Core.ObjectOperations.Serialization;
using Scout.Plugins.Core.Positions;
using Scout.Plugins.Core.Positions.Serialization;
using Scout.Plugins.Core.Scopes.Serialization;

namespace Scout.Plugins.Core.Scopes {
#region Nested types

	/// <summary>
	/// Carries one scope between client and service; all members are plain settable values, and
	/// ScopeType is a view over ScopeTypeId rather than separate state.
	/// </summary>
	public class ScopeDto {

		public int ScopeId { get; set; }
		public string Name { get; set; }
		public string Description { get; set; }
		/// <summary>
		/// Nullable, so a scope can be sent without a parent id, while the other ids default to 0.
		/// </summary>
		public int? ParentId { get; set; }
		public int ScopeTypeId { get; set; }
		public int CompanyId { get; set; }
		public bool IsPortalCompany { get; set; }

		/// <summary>
		/// Builds a new ScopeDto with every property copied by assignment, including Role, which is
		/// declared further down; a property added to the class must also be added here, or clones
		/// will carry its default.
		/// </summary>
		public ScopeDto Clone() {
			return new ScopeDto {
				ScopeId = this.ScopeId,
				Description = this.Description,
				Name = this.Name,
				ParentId = this.ParentId,
				ScopeTypeId = this.ScopeTypeId,
				Role = this.Role,
				CompanyId = this.CompanyId,
				IsPortalCompany = this.IsPortalCompany
			};
		}

		/// <summary>
		/// Derived from ScopeTypeId, so setting either one changes what the other reports.
		/// </summary>
		public ScopeType ScopeType {
			get {
				// An id of 0 maps to ScopeType.Dictionary, so a DTO whose type id was never set
				// reads as Dictionary.
				if(this.ScopeTypeId == 0) {
					return ScopeType.Dictionary;
				} else {
					// The cast to byte keeps only the low eight bits: an id of 258 reads as enum
					// value 2, and an id matching no defined member comes back as an undefined
					// enum value without error.
					return (ScopeType)((byte)this.ScopeTypeId);
				}
			}

			set {
				// Stores the enum value truncated to a byte, so after any assignment through this
				// property ScopeTypeId is in 0..255.
				this.ScopeTypeId = (byte)value;
			}

		}

		public PositionRole Role { get; set; }
	}

	/// <summary>
	/// Wraps the array of scopes exchanged with the service; both constructors leave Scopes
	/// non-null, though the public setter accepts any value.
	/// </summary>
	public class ScopeDtoCollection {
		
		public ScopeDtoCollection(ScopeDto[] scopes) {

			// A null argument becomes an empty array, so callers can iterate Scopes right after
			// construction without a null check.
			this.Scopes = scopes ?? new ScopeDto[0];
		}

		public ScopeDtoCollection() {
			this.Scopes = new ScopeDto[0];
		}

		public ScopeDto[] Scopes { get; set; }

	}

	/// <summary>
	/// Holds scope ids as a bare int array with no default, so AssignedScopes is null until set.
	/// </summary>
	public class AssignedScopesResponse {
		public int[] AssignedScopes { get; set; }
	}

#endregion

	/// <summary>
	/// Implements IScopesRepository by forwarding each call to the remote scopes service; the proxy
	/// is its only state.
	/// </summary>
	public class HttpScopesRepository : IScopesRepository {

	#region Private members

		/// <summary>
		/// Created once in the constructor and used by every request method.
		/// </summary>
		private readonly ScoutHttpProxy _proxy;

	#endregion

	#region Constructors

		public HttpScopesRepository(ScoutHttpConnection connection) {

			// Every request in this class goes through this proxy, built on the base URI for the
			// scopes service.
			_proxy = new ScoutHttpProxy(connection, ScoutHttpUriHelper.CreateBaseServiceUri(ScoutHttpUriHelper.ScopesBase), false);
			// One reader/writer pair is made per area (authorization, accounts, positions, scopes)
			// and reused for all of that area's types.
			AuthorizationReader authReader = new AuthorizationReader();
			AuthorizationWriter authWriter = new AuthorizationWriter();
			AccountsWriter accountWriter = new AccountsWriter();
			AccountsReader accountReader = new AccountsReader();
			PositionsWriter positionWriter = new PositionsWriter();
			PositionsReader positionReader = new PositionsReader();
			ScopesWriter scopeWriter = new ScopesWriter();
			ScopesReader scopeReader = new ScopesReader();
			// Each DTO the proxy sends or receives is registered with the writer and reader of its
			// area; a type newly used by a request method belongs alongside these lines.
			_proxy.RegisterCustomSerialization<ScopeDto>(scopeWriter, scopeReader);
			_proxy.RegisterCustomSerialization<ScopeDtoCollection>(scopeWriter, scopeReader);
			_proxy.RegisterCustomSerialization<BillingScopeDto>(scopeWriter, scopeReader);
			_proxy.RegisterCustomSerialization<BillingScopeDtoCollection>(scopeWriter, scopeReader);
			_proxy.RegisterCustomSerialization<AccountDto>(accountWriter, accountReader);
			_proxy.RegisterCustomSerialization<AccountDtoCollection>(accountWriter, accountReader);
			_proxy.RegisterCustomSerialization<AccountPreviewCollectionDto>(accountWriter, accountReader);
			_proxy.RegisterCustomSerialization<OnlineAccountDto>(accountWriter, accountReader);
			_proxy.RegisterCustomSerialization<OnlineAccountDtoCollection>(accountWriter, accountReader);
			_proxy.RegisterCustomSerialization<OnlineAccountDtoV2>(accountWriter, accountReader);
			_proxy.RegisterCustomSerialization<OnlineAccountDtoCollectionV2>(accountWriter, accountReader);
			_proxy.RegisterCustomSerialization<PositionDto>(positionWriter, positionReader);
			_proxy.RegisterCustomSerialization<PositionDtoCollection>(positionWriter, positionReader);
			_proxy.RegisterCustomSerialization<PositionScopesDto>(positionWriter, positionReader);
			_proxy.RegisterCustomSerialization<PositionScopesDtoCollection>(positionWriter, positionReader);
			// UsersCountingInfo is handled by the accounts serializers, and UserInfo on the next
			// line by the authorization ones.
			_proxy.RegisterCustomSerialization<UsersCountingInfo>(accountWriter, accountReader);
			_proxy.RegisterCustomSerialization<UserInfo>(authWriter, authReader);
			_proxy.RegisterCustomSerialization<AccountAdditionalInfoDto>(accountWriter, accountReader);
			_proxy.RegisterCustomSerialization<SaveAccountRequest>(accountWriter, accountReader);
			_proxy.RegisterCustomSerialization<SaveAccountRequestV3>(accountWriter, accountReader);
			_proxy.RegisterCustomSerialization<AccountExtraDataDto>(accountWriter, accountReader);

			// These assignment payloads go through the scopes serializers, even
			// AccountPositionsAssignment.
			_proxy.RegisterCustomSerialization<PositionScopesAssignment>(scopeWriter, scopeReader);
			_proxy.RegisterCustomSerialization<AccountPositionsAssignment>(scopeWriter, scopeReader);

			// The shared id and operation-result wrappers get their own reader/writer pair.
			ObjectOperationsReader reader = new ObjectOperationsReader();
			ObjectOperationsWriter writer = new ObjectOperationsWriter();
			_proxy.RegisterCustomSerialization<ObjectIdRequest>(writer, reader);
			_proxy.RegisterCustomSerialization<ObjectIdResponse>(writer, reader);
			_proxy.RegisterCustomSerialization<ObjectIdsRequest>(writer, reader);
			_proxy.RegisterCustomSerialization<ObjectIdsResponse>(writer, reader);
			_proxy.RegisterCustomSerialization<ObjectOperationResponse>(writer, reader);
			_proxy.RegisterCustomSerialization<ObjectOperationResponse>(writer, reader);
		}

	#endregion
			
	#region IScopesRepository Members

		/// <summary>
		/// Posts the login string as the body to the read-only checklogin method; the answer comes
		/// back as an operation result rather than a bool.
		/// </summary>
		public ObjectOperationResponse CheckLogin(string login) {

			return _proxy.Post<string, ObjectOperationResponse>(
				login,
				ScoutHttpUriHelper.CreateReadOnlyMethodUri("checklogin")
			);
		}

		/// <summary>
		/// Parameterless reads use GET; reads that need an id send it as a POST body rather than in
		/// the URI.
		/// </summary>
		public AccountDtoCollection GetAdministrators() {

			return _proxy.Get<AccountDtoCollection>(
				ScoutHttpUriHelper.CreateReadOnlyMethodUri("administrators")
			);
		}

		public AccountDtoCollection GetAllAccounts() {

			return _proxy.Get<AccountDtoCollection>(
				ScoutHttpUriHelper.CreateReadOnlyMethodUri("accounts")
			);
		}

		public AccountPreviewCollectionDto GetAccountPreviews() {

			return _proxy.Get<AccountPreviewCollectionDto>(
				ScoutHttpUriHelper.CreateReadOnlyMethodUri("accounts/preview")
			);
		}

		/// <summary>
		/// Looks up one account by the id wrapped in ObjectIdRequest.
		/// </summary>
		public AccountDto GetAccount(ObjectIdRequest accountId) {

			return _proxy.Post<ObjectIdRequest, AccountDto>(
				accountId,
				ScoutHttpUriHelper.CreateReadOnlyMethodUri("account")
			);
		}

		public AccountAdditionalInfoDto GetAdditionalAccountInfoDto(ObjectIdRequest accountId) {

			return _proxy.Post<ObjectIdRequest, AccountAdditionalInfoDto>(
				accountId,
				ScoutHttpUriHelper.CreateReadOnlyMethodUri("accountinfo")
			);
		}

		public AccountDtoCollection GetCompanyAccounts(ObjectIdRequest companyId) {

			return _proxy.Post<ObjectIdRequest, AccountDtoCollection>(
				companyId,
				ScoutHttpUriHelper.CreateReadOnlyMethodUri("accounts/company")
			);
		}

		/// <summary>
		/// Same request as GetCompanyAccounts, sent to the companyall method.
		/// </summary>
		public AccountDtoCollection GetCompanyAndChildrenAccounts(ObjectIdRequest companyId) {

			return _proxy.Post<ObjectIdRequest, AccountDtoCollection>(
				companyId,
				ScoutHttpUriHelper.CreateReadOnlyMethodUri("accounts/companyall")
			);
		}

		public UsersCountingInfo GetUsersCountingInfo() {

			return _proxy.Get<UsersCountingInfo>(
				ScoutHttpUriHelper.CreateReadOnlyMethodUri("accounts/counting")
			);
		}

		/// <summary>
		/// Finds an account from the authorization UserInfo payload instead of an id.
		/// </summary>
		public AccountDto GetAccountByLogin(UserInfo userInfo) {

			return _proxy.Post<UserInfo, AccountDto>(
				userInfo,
				ScoutHttpUriHelper.CreateReadOnlyMethodUri("findaccount")
			);
		}

		public AccountExtraDataDto GetAccountExtraData(ObjectIdRequest accountId) {

			return _proxy.Post<ObjectIdRequest, AccountExtraDataDto>(
				accountId,
				ScoutHttpUriHelper.CreateReadOnlyMethodUri("accounts/extradata")
			);
		}

		/// <summary>
		/// Takes no argument and so uses GET, unlike GetAccountExtraData, which posts an id.
		/// </summary>
		public AccountExtraDataDto GetCurrentAccountExtraData() {

			return _proxy.Get<AccountExtraDataDto>(
				ScoutHttpUriHelper.CreateReadOnlyMethodUri("accounts/current/extradata")
			);
		}

		/// <summary>
		/// Returns ids only, while GetAvailableScopes returns full ScopeDto records.
		/// </summary>
		public ObjectIdsResponse GetAvailableScopeIds() {

			return _proxy.Get<ObjectIdsResponse>(
				ScoutHttpUriHelper.CreateReadOnlyMethodUri("scopeIds")
			);
		}

		public ScopeDtoCollection GetAvailableScopes() {

			return _proxy.Get<ScopeDtoCollection>(
				ScoutHttpUriHelper.CreateReadOnlyMethodUri("scopes")
			);
		}

		public BillingScopeDtoCollection GetAvailableBillingScopes() {

			return _proxy.Get<BillingScopeDtoCollection>(
				ScoutHttpUriHelper.CreateReadOnlyMethodUri("scopes/billing")
			);
		}

		public ScopeDtoCollection GetAssignedScopes() {

			return _proxy.Get<ScopeDtoCollection>(
				ScoutHttpUriHelper.CreateReadOnlyMethodUri("scopes/assigned")
			);
		}

		/// <summary>
		/// With an id this overload posts to scopes/get, whereas the parameterless one GETs scopes.
		/// </summary>
		public ScopeDtoCollection GetAvailableScopes(ObjectIdRequest scopeId) {

			return _proxy.Post<ObjectIdRequest, ScopeDtoCollection>(
				scopeId,
				ScoutHttpUriHelper.CreateReadOnlyMethodUri("scopes/get")
			);					
		}

		public ScopeDtoCollection GetAccountAvailableScopes(ObjectIdRequest accountId) {

			return _proxy.Post<ObjectIdRequest, ScopeDtoCollection>(
				accountId,
				ScoutHttpUriHelper.CreateReadOnlyMethodUri("scopes/account")
			);
		}

		public ScopeDtoCollection GetPositionAvailableScopes(ObjectIdRequest positionId) {

			return _proxy.Post<ObjectIdRequest, ScopeDtoCollection>(
				positionId,
				ScoutHttpUriHelper.CreateReadOnlyMethodUri("scopes/position")
			);
		}

		/// <summary>
		/// Reads the scopes assigned to a position; AssignPositionScopes writes them.
		/// </summary>
		public ScopeDtoCollection GetPositionAssignedScopes(ObjectIdRequest positionId) {

			return _proxy.Post<ObjectIdRequest, ScopeDtoCollection>(
				positionId,
				ScoutHttpUriHelper.CreateReadOnlyMethodUri("scopes/assignment/get")
			);					
		}

		public PositionDtoCollection GetAvailablePositions() {

			return _proxy.Get<PositionDtoCollection>(
				ScoutHttpUriHelper.CreateReadOnlyMethodUri("positions")
			);
		}

		/// <summary>
		/// Reads account-to-position assignments; AssignAccountPositions writes them.
		/// </summary>
		public PositionDtoCollection GetAccountAssignedPositions(ObjectIdRequest accountId) {

			return _proxy.Post<ObjectIdRequest, PositionDtoCollection>(
				accountId,
				ScoutHttpUriHelper.CreateReadOnlyMethodUri("/accounts/assignment/get")
			);
		}

		public PositionDtoCollection GetCurrentAccountAssignedPositions() {

			return _proxy.Get<PositionDtoCollection>(
				ScoutHttpUriHelper.CreateReadOnlyMethodUri("/accounts/assignment/get_current")
			);
		}
		public AccountDtoCollection GetPositionAssignedAccounts(ObjectIdRequest positionId) {

			return _proxy.Post<ObjectIdRequest, AccountDtoCollection>(
				positionId,
				ScoutHttpUriHelper.CreateReadOnlyMethodUri("positions/assignment/get")
			);					
		}

		public OnlineAccountDtoCollection GetPositionAssignedAccountsWithStatus(ObjectIdRequest positionId) {

			return _proxy.Post<ObjectIdRequest, OnlineAccountDtoCollection>(
				positionId,
				ScoutHttpUriHelper.CreateReadOnlyMethodUri("positions/assignment/status/get")
			);					
		}

		public OnlineAccountDtoCollection GetCompanyAndChildrenAccountsWithStatus(ObjectIdRequest companyId) {

			return _proxy.Post<ObjectIdRequest, OnlineAccountDtoCollection>(
				companyId,
				ScoutHttpUriHelper.CreateReadOnlyMethodUri("accounts/companyall/status")
			);
		}

		/// <summary>
		/// The V2 method returns OnlineAccountDtoCollectionV2 from the v2 path; the first version
		/// stays alongside it with its own type.
		/// </summary>
		public OnlineAccountDtoCollectionV2 GetPositionAssignedAccountsWithStatusV2(ObjectIdRequest positionId) {

			return _proxy.Post<ObjectIdRequest, OnlineAccountDtoCollectionV2>(
				positionId,
				ScoutHttpUriHelper.CreateReadOnlyMethodUri("positions/assignment/status/get/v2")
			);
		}

		public OnlineAccountDtoCollectionV2 GetCompanyAndChildrenAccountsWithStatusV2(ObjectIdRequest companyId) {

			return _proxy.Post<ObjectIdRequest, OnlineAccountDtoCollectionV2>(
				companyId,
				ScoutHttpUriHelper.CreateReadOnlyMethodUri("accounts/companyall/status/v2")
			);
		}

		/// <summary>
		/// Creates use PUT and return the new object's id; UpdateAccount POSTs the same DTO to the
		/// same path and DeleteAccount sends DELETE there, so the verb alone picks the operation.
		/// </summary>
		public ObjectIdResponse CreateAccount(AccountDto account) {

			return _proxy.Put<AccountDto, ObjectIdResponse>(
				account,
				ScoutHttpUriHelper.CreateWriteOnlyMethodUri("accounts")
			);
		}

		/// <summary>
		/// Each payload type has its own path, accountswithinfo for SaveAccountRequest and
		/// accounts/v3 for SaveAccountRequestV3, and the matching UpdateAccount overloads use the
		/// same paths.
		/// </summary>
		public ObjectIdResponse CreateAccount(SaveAccountRequest request) {

			return _proxy.Put<SaveAccountRequest, ObjectIdResponse>(
				request,
				ScoutHttpUriHelper.CreateWriteOnlyMethodUri("accountswithinfo")
			);
		}

		public ObjectIdResponse CreateAccount(SaveAccountRequestV3 request) {

			return _proxy.Put<SaveAccountRequestV3, ObjectIdResponse>(
				request,
				ScoutHttpUriHelper.CreateWriteOnlyMethodUri("accounts/v3")
			);
		}

		public ObjectOperationResponse UpdateAccount(AccountDto account) {

			return _proxy.Post<AccountDto, ObjectOperationResponse>(
				account,
				ScoutHttpUriHelper.CreateWriteOnlyMethodUri("accounts")
			);
		}

		public ObjectOperationResponse UpdateAccount(SaveAccountRequest request) {

			return _proxy.Post<SaveAccountRequest, ObjectOperationResponse>(
				request,
				ScoutHttpUriHelper.CreateWriteOnlyMethodUri("accountswithinfo")
			);
		}

		public ObjectOperationResponse UpdateAccount(SaveAccountRequestV3 request) {

			return _proxy.Post<SaveAccountRequestV3, ObjectOperationResponse>(
				request,
				ScoutHttpUriHelper.CreateWriteOnlyMethodUri("accounts/v3")
			);
		}

		public ObjectOperationResponse DeleteAccount(ObjectIdRequest accountId) {

			return _proxy.Delete<ObjectIdRequest, ObjectOperationResponse>(
				accountId,
				ScoutHttpUriHelper.CreateWriteOnlyMethodUri("accounts")
			);
		}

		/// <summary>
		/// Bulk delete takes ObjectIdsRequest and goes to accounts/many rather than accounts.
		/// </summary>
		public ObjectOperationResponse DeleteAccounts(ObjectIdsRequest accountIds) {

			return _proxy.Delete<ObjectIdsRequest, ObjectOperationResponse>(
				accountIds,
				ScoutHttpUriHelper.CreateWriteOnlyMethodUri("accounts/many")
			);
		}

		public ObjectOperationResponse AssignAccountPositions(AccountPositionsAssignment assignment) {

			return _proxy.Post<AccountPositionsAssignment, ObjectOperationResponse>(
				assignment,
				ScoutHttpUriHelper.CreateWriteOnlyMethodUri("accounts/assignment")
			);
		}

		/// <summary>
		/// Scopes follow the same PUT/POST/DELETE scheme on the scopes path.
		/// </summary>
		public ObjectIdResponse CreateScope(ScopeDto scope) {

			return _proxy.Put<ScopeDto, ObjectIdResponse>(
				scope,
				ScoutHttpUriHelper.CreateWriteOnlyMethodUri("scopes")
			);
		}

		public ObjectOperationResponse UpdateScope(ScopeDto scope) {

			return _proxy.Post<ScopeDto, ObjectOperationResponse>(
				scope,
				ScoutHttpUriHelper.CreateWriteOnlyMethodUri("scopes")
			);

		}

		public ObjectOperationResponse DeleteScope(ObjectIdRequest scopeId) {

			return _proxy.Delete<ObjectIdRequest, ObjectOperationResponse>(
				scopeId,
				ScoutHttpUriHelper.CreateWriteOnlyMethodUri("scopes")
			);
		}

		/// <summary>
		/// Positions follow the same scheme on the positions path.
		/// </summary>
		public ObjectIdResponse CreatePosition(PositionDto position) {

			return _proxy.Put<PositionDto, ObjectIdResponse>(
				position,
				ScoutHttpUriHelper.CreateWriteOnlyMethodUri("positions")
			);
		}

		public ObjectOperationResponse UpdatePosition(PositionDto position) {

			return _proxy.Post<PositionDto, ObjectOperationResponse>(
				position,
				ScoutHttpUriHelper.CreateWriteOnlyMethodUri("positions")
			);
		}

		public ObjectOperationResponse DeletePosition(ObjectIdRequest positionId) {

			return _proxy.Delete<ObjectIdRequest, ObjectOperationResponse>(
				positionId,
				ScoutHttpUriHelper.CreateWriteOnlyMethodUri("positions")
			);
		}

		/// <summary>
		/// Posts the scope-role assignments for one position, written by the scopes serializer
		/// registered in the constructor.
		/// </summary>
		public ObjectOperationResponse AssignPositionScopes(PositionScopesAssignment assignment) {
			return _proxy.Post<PositionScopesAssignment, ObjectOperationResponse>(
				assignment,
				ScoutHttpUriHelper.CreateWriteOnlyMethodUri("scopes/assignment")
			);
		}
	#endregion

	}

	/// <summary>
	/// Pairs a position id with its scope ids; sent and received through the positions serializers.
	/// </summary>
	public class PositionScopesDto {
		public int PositionId { get; set; }
		public int[] ScopeIds { get; set; }
	}

	/// <summary>
	/// Wraps many PositionScopesDto records; Positions has no default, so it stays null until set.
	/// </summary>
	public class PositionScopesDtoCollection {
		public PositionScopesDto[] Positions { get; set; }
	}

}
