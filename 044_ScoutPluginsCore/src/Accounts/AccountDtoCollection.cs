using Scout.Infrastructure.Authorization;

namespace Scout.Plugins.Core.Accounts
{
	/// <summary> Коллекция учётных записей. </summary>
	public class AccountDtoCollection
	{
		/// <summary> Коллекция создаётся пустой. </summary>
		public AccountDtoCollection()
		{
			// Starting with an empty array means consumers can enumerate Accounts without a null
			// check until the property is reassigned.
			Accounts = new AccountDto[0];
		}

		/// <summary> Учётные записи. </summary>
		public AccountDto[] Accounts { get; set; }
	}
}
