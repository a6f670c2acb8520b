using Scout.Infrastructure.Authorization;
using System;

namespace Scout.Plugins.Core.Accounts
{
	/// <summary> Информация о пользавотельском аккаунте. </summary>
	public class OnlineAccountDto
	{
		/// <param name="lastTimeOnline"> Дата и время <b>UTC</b>, последнего подключения пользователя. Может быть <c>null</c>. </param>
		/// <param name="isOnline"> признак, что аккаунт в данный момент в режиме online и подключён к серверу. </param>
		/// <param name="account"> учётная запись. </param>
		public OnlineAccountDto(
			DateTime? lastTimeOnline,
			bool isOnline,
			AccountDto account)
		{
			// Null means the time of the last connection is unknown; a non-null value is expected
			// to be UTC.
			LastTimeOnline = lastTimeOnline;
			IsOnline = isOnline;
			// Setters are private, so these values are fixed after construction.
			Account = account;
		}

		/// <summary> Дата и время <b>UTC</b>, последнего подключения пользователя. Может быть <c>null</c>. </summary>
		public DateTime? LastTimeOnline { get; private set; }

		/// <summary> Признак, что аккаунт в данный момент в режиме online и подключён к серверу. </summary>
		public bool IsOnline { get; private set; }

		/// <summary> Данные учётной записи. </summary>
		public AccountDto Account { get; private set; }
	}

	/// <summary> Коллекция пользовательских аккаунтов. </summary>
	public class OnlineAccountDtoCollection
	{
		/// <summary> Коллекция создаётся пустой. </summary>
		public OnlineAccountDtoCollection()
		{
			// Starts empty so that Accounts can be enumerated without a null check.
			Accounts = new OnlineAccountDto[0];
		}

		/// <summary> Массив пользовательских аккаунтов. </summary>
		public OnlineAccountDto[] Accounts { get; set; }
	}
}
