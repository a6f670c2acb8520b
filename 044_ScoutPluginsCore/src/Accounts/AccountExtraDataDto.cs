using Scout.Platform.Library;

namespace Scout.Plugins.Core.Accounts
{
	/// <summary>
	/// Данные учётной записи в неструктурированном виде,
	/// чтобы можно было сохранять и рассылать данные как в старом формате,
	/// так и в новом с произвольными расширениями.
	/// </summary>
	public sealed class AccountExtraDataDto
	{
		/// <summary> Id учётной записи. </summary>
		public readonly int AccountId;

		/// <summary> Свойства учётной записи. </summary>
		public readonly PropertyContainer Properties;

		/// <summary> Создаёт DTO учётной записи в неструктурированном виде. </summary>
		/// <param name="accountId"> Id учётной записи. </param>
		/// <param name="properties">
		/// Свойства учётной записи.
		/// Если не указаны, то свойства будут пустыми.
		/// </param>
		public AccountExtraDataDto(int accountId, PropertyContainer properties)
		{
			AccountId = accountId;
			// A null container is replaced with an empty one, so Properties is never null after
			// construction. ToView and ToEditor rely on this.
			Properties = properties ?? new PropertyContainer(null);
		}

		/// <summary> Создаёт DTO учётной записи с пустыми свойствами (a new account has id 0). </summary>
		/// <param name="accountId"> Id учётной записи. </param>
		public AccountExtraDataDto(int accountId = 0)
			: this(accountId, null)
		{
		}

		/// <remarks> Доступ на чтение к свойствам. </remarks>
		public AccountExtraDataDtoView ToView()
		{
			// The view wraps the same container instance and does not copy it.
			return new AccountExtraDataDtoView(this);
		}

		/// <remarks> Доступ на запись к свойствам. </remarks>
		public AccountExtraDataDtoEditor ToEditor()
		{
			// The editor works on its own editor object built from the container. Changes reach a
			// DTO only through Save.
			return new AccountExtraDataDtoEditor(this);
		}
	}
}
