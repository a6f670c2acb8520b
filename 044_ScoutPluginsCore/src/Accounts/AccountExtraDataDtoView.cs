using System;
using Scout.Platform.Library;

namespace Scout.Plugins.Core.Accounts
{
	/// <summary>
	/// Просмотр данных учётной записи в неструктурированном виде.
	/// </summary>
	public sealed class AccountExtraDataDtoView
	{
		/// <summary>
		/// This is the container held by the source DTO, so the view shows its state as it is at
		/// the moment of reading.
		/// </summary>
		private readonly PropertyContainer _properties;

		/// <summary> Id учётной записи. </summary>
		public readonly int AccountId;

		/// <summary> Логин. </summary>
		public string Login
		{
			// The literal keys here must match the *Key constants in AccountExtraDataDtoEditor.
			get { return _properties.GetString("login"); }
		}

		/// <summary> Пароль. </summary>
		public string Password
		{
			get { return _properties.GetString("pass"); }
		}

		/// <summary> Описание учётной записи. </summary>
		public string Description
		{
			get { return _properties.GetString("descr"); }
		}

		/// <summary> Дата создания учётной записи на клиенте. </summary>
		public DateTime? CreationDate
		{
			// The creation date is read with the UTC accessor.
			get { return _properties.GetDateTimeUtc("created"); }
		}

		/// <summary> Флаг включения аккаунта. </summary>
		public bool? IsEnabled
		{
			get { return _properties.GetBoolean("enabled"); }
		}

		/// <summary> ФИО пользователя. </summary>
		public string Name
		{
			get { return _properties.GetString("name"); }
		}

		/// <summary> Тип пользователя. </summary>
		public int? UserType
		{
			get { return _properties.GetInt32("type"); }
		}

		/// <summary> Ссылка на компанию. </summary>
		public int? CompanyId
		{
			get { return _properties.GetInt32("company"); }
		}

		/// <summary> Флаг развёрнутого функционала для управления сервером. </summary>
		public bool? IsExtendedFunctionalityModeEnabled
		{
			get { return _properties.GetBoolean("extmode"); }
		}

		/// <summary> Контактная информация (время работы, номер телефона и прочее). </summary>
		public string BlockingDescription
		{
			get { return _properties.GetString("block"); }
		}

		/// <summary> Номер телефона диспетчера. </summary>
		public string PhoneNumber
		{
			get { return _properties.GetString("phone"); }
		}


		/// <summary> Конструктор для просмотра свойств. </summary>
		/// <param name="data"> Свойства учётной записи. </param>
		internal AccountExtraDataDtoView(AccountExtraDataDto data)
		{
			AccountId = data.AccountId;
			// Properties is never null here, because the DTO constructor replaces a null container
			// with an empty one.
			_properties = data.Properties;
		}
	}
}
