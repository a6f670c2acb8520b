namespace Scout.Plugins.Core.Accounts
{
	/// <summary> Запрос, создающий/обновляющий аккаунт. </summary>
	public class SaveAccountRequestV3
	{
		/// <remarks> Не может равняться <c>null</c>. </remarks>
		public AccountExtraDataDto AccountExtraData { get; }

		/// <summary>
		/// The argument is stored as given; the non-null rule on the property depends on callers.
		/// </summary>
		public SaveAccountRequestV3(AccountExtraDataDto accountExtraData)
		{
			AccountExtraData = accountExtraData;
		}
	}
}
