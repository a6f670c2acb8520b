using System.Collections.Generic;

namespace Scout.Plugins.Core.Accounts
{
	/// <summary>
	/// Коллекция краткой информации об учётных записях.
	/// </summary>
	public sealed class AccountPreviewCollectionDto
	{
		/// <summary> Была ли успешно выполнена операция на сервере. </summary>
		public readonly bool IsSuccess;

		/// <summary> Краткая информация об учётных записях. </summary>
		public readonly IReadOnlyList<AccountPreviewDto> Accounts;

		/// <summary> Создаёт коллекцию краткой информации об учётных записях. </summary>
		/// <param name="isSuccess"> Была ли успешно выполнена операция на сервере. </param>
		/// <param name="accounts"> Краткая информация об учётных записях. </param>
		public AccountPreviewCollectionDto(bool isSuccess, IReadOnlyList<AccountPreviewDto> accounts)
		{
			IsSuccess = isSuccess;
			// The list is stored as given. It may be null, and it does not depend on IsSuccess.
			Accounts = accounts;
		}
	}
}
