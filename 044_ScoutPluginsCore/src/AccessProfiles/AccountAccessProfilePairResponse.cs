/*
 * Returns a success flag with account and profile pairs. The profile id in each pair is nullable,
 * so an account can be listed with no profile id.
 */
namespace Scout.Plugins.Core.AccessProfiles
{
	public class AccountProfilePairResponse
	{
		public readonly bool IsSuccess;

		public readonly System.Collections.Generic.IReadOnlyList<AccountProfilePair> Pairs;

		public AccountProfilePairResponse(bool isSuccess, System.Collections.Generic.IReadOnlyList<AccountProfilePair> pairs)
		{
			this.IsSuccess = isSuccess;
			this.Pairs = pairs;
		}
	}

	public class AccountProfilePair
	{
		public readonly int AccountId;

		public readonly int? ProfileId;

		public AccountProfilePair(int accountId, int? profileId)
		{
			this.AccountId = accountId;
			this.ProfileId = profileId;
		}
	}
}
