using System;

namespace Scout.Plugins.Core.Accounts
{
	/// <summary> Коллекция пользовательских аккаунтов. </summary>
	public class OnlineAccountDtoCollectionV2
	{
		/// <summary> Коллекция создаётся пустой. </summary>
		public OnlineAccountDtoCollectionV2()
		{
			// Starts empty so that Accounts can be enumerated without a null check.
			Accounts = new OnlineAccountDtoV2[0];
		}

		/// <summary> Массив пользовательских аккаунтов. </summary>
		public OnlineAccountDtoV2[] Accounts { get; set; }
	}

	/// <summary> Информация о пользавотельском аккаунте. </summary>
	public sealed class OnlineAccountDtoV2
	{
		/// <summary> Дата и время <b>UTC</b>, последнего подключения пользователя. Может быть <c>null</c>. </summary>
		public DateTime? LastTimeOnline { get; }

		/// <summary> Признак, что аккаунт в данный момент в режиме online и подключён к серверу. </summary>
		public bool IsOnline { get; }

		/// <summary> Данные учётной записи. </summary>
		public AccountExtraDataDto Account { get; }

		/// <param name="lastTimeOnline"> Дата и время <b>UTC</b>, последнего подключения пользователя. Может быть <c>null</c>. </param>
		/// <param name="isOnline"> признак, что аккаунт в данный момент в режиме online и подключён к серверу. </param>
		/// <param name="account"> учётная запись. </param>
		public OnlineAccountDtoV2(
			DateTime? lastTimeOnline,
			bool isOnline,
			AccountExtraDataDto account)
		{
			// Null means the time of the last connection is unknown. A non-null value is in UTC.
			LastTimeOnline = lastTimeOnline;
			IsOnline = isOnline;
			// The whole extensible account record is held here, instead of the AccountDto used by
			// the first version.
			Account = account;
		}
	}
}
