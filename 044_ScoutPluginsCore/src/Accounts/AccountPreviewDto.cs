using Scout.Infrastructure.Authorization;

namespace Scout.Plugins.Core.Accounts
{
	/// <summary>
	/// Краткая информация об учётной записи.
	/// </summary>
	public sealed class AccountPreviewDto
	{
		/// <summary>
		/// Идентификатор учётной записи.
		/// </summary>
		public readonly int AccountId;

		/// <summary> Отображаемое имя пользователя. </summary>
		public readonly string Name;

		/// <summary> Логин для входа в систему. </summary>
		public readonly string Login;

		/// <summary> Уровень доступа. </summary>
		public readonly AccountType AccountType;

		/// <param name="accountId">
		/// Идентификатор учётной записи.
		/// </param>
		/// <param name="name"> Отображаемое имя пользователя. </param>
		/// <param name="login"> Логин для входа в систему. </param>
		/// <param name="accountType"> Уровень доступа. </param>
		public AccountPreviewDto(
			int accountId,
			string name,
			string login,
			AccountType accountType)
		{
			// All fields are readonly and set only here, so an instance does not change after
			// construction.
			AccountId = accountId;
			Name = name;
			Login = login;
			AccountType = accountType;
		}
	}
}
