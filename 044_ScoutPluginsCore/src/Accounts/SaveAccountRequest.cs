using Scout.Infrastructure.Authorization;

namespace Scout.Plugins.Core.Accounts
{
	#region StructuresForUserIOHandler

	/// <summary> Запрос, создающий/обновляющий аккаунт. </summary>
	public class SaveAccountRequest
	{
		/// <remarks> Не может равняться <c>null</c>. </remarks>
		public AccountDto Account { get; }

		/// <remarks> Не может равняться <c>null</c>. </remarks>
		public AccountAdditionalInfoDto AccountAdditionalInfo { get; }

		/// <summary>
		/// Neither argument is checked against null here, so the non-null rule on the properties
		/// depends on callers.
		/// </summary>
		public SaveAccountRequest(AccountDto account, AccountAdditionalInfoDto accountAdditionalInfo)
		{
			Account = account;
			AccountAdditionalInfo = accountAdditionalInfo;
		}
	}

	#endregion
}
