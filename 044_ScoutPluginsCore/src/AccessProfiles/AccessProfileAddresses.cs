/*
 * Holds the request addresses for access-profile operations as string constants: create, update
 * and delete, assignment and availability changes, and lookups by id, account, company or profile.
 * Every address starts with the same /access_profile/ prefix that Base holds.
 */
namespace Scout.Plugins.Core.AccessProfiles
{
	public static class AccessProfileAddresses
	{
		private const string Base = "/access_profile/";

		public const string Create = "/access_profile/create";

		public const string Update = "/access_profile/update";

		public const string Delete = "/access_profile/delete";

		/// <summary>
		/// The three assignment addresses send different things to different targets: company
		/// profiles to scopes, user profiles to accounts, and the availability of user profiles to
		/// scopes.
		/// </summary>
		public const string AssignAccessCompanyProfileToScopes = "/access_profile/assign_companyprofile_to_scopes";

		public const string AssignAccessUserProfileToAccounts = "/access_profile/assign_userprofile_to_accounts";

		public const string SetAccessProfileAvailableToScopes = "/access_profile/set_userprofile_available_to_scopes";

		public const string GetById = "/access_profile/get_by_id";

		public const string GetByIds = "/access_profile/get_by_ids";

		public const string GetAssignedForAccount = "/access_profile/get_for_account";

		/// <summary>
		/// The many-accounts variant covers several accounts in one call, next to the
		/// single-account lookup above.
		/// </summary>
		public const string GetAssignedForAccountsMany = "/access_profile/get_for_accounts_many";

		public const string GetForAccountLogin = "/access_profile/get_for_account_login";

		public const string GetAssignedToCompany = "/access_profile/get_assigned_to_company";

		public const string GetAllCompanyProfiles = "/access_profile/get_all_company_profiles";

		public const string GetAllUserBaseProfiles = "/access_profile/get_all_userbase_profiles";

		/// <summary>
		/// The two custom-profile lookups differ only in whether the company's children are
		/// included.
		/// </summary>
		public const string GetAvailableUserCustomProfilesForCompany = "/access_profile/get_available_usercustom_profiles_for_company";

		public const string GetAvailableUserCustomProfilesForCompanyAndChildren = "/access_profile/get_available_usercustom_profiles_for_company_and_children";

		public const string GetScopesAssignedToCompanyProfiles = "/access_profile/get_scopes_assigned_to_company_profiles";

		public const string GetAccountsAssignedToUserProfiles = "/access_profile/get_accounts_assigned_to_user_profiles";

		public const string GetScopesAvailableToUserProfiles = "/access_profile/get_scopes_available_to_user_profiles";
	}
}
