using System;
using Scout.Platform.Library;

namespace Scout.Plugins.Core.Accounts
{
	/// <summary>
	/// Редактор данных учётной записи в неструктурированном виде.
	/// </summary>
	public sealed class AccountExtraDataDtoEditor
	{
		/// <summary>
		/// An editor built from the container; it collects the changes that Save turns back into a
		/// container.
		/// </summary>
		private readonly PropertyContainerEditor _properties;

		/// <summary> Id учётной записи. </summary>
		public readonly int AccountId;

		/// <summary> Логин. </summary>
		public string Login
		{
			get { return _properties.GetString(LoginKey); }
			set { _properties.SetString(LoginKey, value); }
		}
		/// <summary>
		/// Keys are the stored property names. The view reads the same literal strings, so a key
		/// changed here must be changed there too, or the view will read an absent property.
		/// </summary>
		internal const string LoginKey = "login";

		/// <summary> Пароль. </summary>
		public string Password
		{
			get { return _properties.GetString(PasswordKey); }
			set { _properties.SetString(PasswordKey, value); }
		}
		/// <summary>
		/// The password is stored as a plain string property under this key.
		/// </summary>
		internal const string PasswordKey = "pass";

		/// <summary> Описание учётной записи. </summary>
		public string Description
		{
			get { return _properties.GetString(DescriptionKey); }
			set { _properties.SetString(DescriptionKey, value); }
		}
		internal const string DescriptionKey = "descr";

		/// <summary> Дата создания учётной записи на клиенте. </summary>
		public DateTime? CreationDate
		{
			// The local-time accessors are used for both reading and writing here.
			get { return _properties.GetDateTimeLocal(CreationDateKey); }
			set { _properties.SetDateTimeLocal(CreationDateKey, value); }
		}
		internal const string CreationDateKey = "created";

		/// <summary> Флаг включения аккаунта. </summary>
		public bool? IsEnabled
		{
			// Nullable flags let an unset property be told apart from an explicit false.
			get { return _properties.GetBoolean(IsEnabledKey); }
			set { _properties.SetBoolean(IsEnabledKey, value); }
		}
		internal const string IsEnabledKey = "enabled";

		/// <summary> ФИО пользователя. </summary>
		public string Name
		{
			get { return _properties.GetString(NameKey); }
			set { _properties.SetString(NameKey, value); }
		}
		internal const string NameKey = "name";

		/// <summary> Тип пользователя. </summary>
		public int? UserType
		{
			// Nullable so that an absent property reads back as null rather than 0.
			get { return _properties.GetInt32(UserTypeKey); }
			set { _properties.SetInt32(UserTypeKey, value); }
		}
		internal const string UserTypeKey = "type";

		/// <summary> Ссылка на компанию. </summary>
		public int? CompanyId
		{
			get { return _properties.GetInt32(CompanyIdKey); }
			set { _properties.SetInt32(CompanyIdKey, value); }
		}
		/// <summary>
		/// The company is stored as an Int32 reference under this key.
		/// </summary>
		internal const string CompanyIdKey = "company";

		/// <summary> Флаг развёрнутого функционала для управления сервером. </summary>
		public bool? IsExtendedFunctionalityModeEnabled
		{
			get { return _properties.GetBoolean(IsExtendedFunctionalityModeEnabledKey); }
			set { _properties.SetBoolean(IsExtendedFunctionalityModeEnabledKey, value); }
		}
		internal const string IsExtendedFunctionalityModeEnabledKey = "extmode";

		/// <summary> Контактная информация (время работы, номер телефона и прочее). </summary>
		public string BlockingDescription
		{
			get { return _properties.GetString(BlockingDescriptionKey); }
			set { _properties.SetString(BlockingDescriptionKey, value); }
		}
		internal const string BlockingDescriptionKey = "block";

		/// <summary> Номер телефона диспетчера. </summary>
		public string PhoneNumber
		{
			get { return _properties.GetString(PhoneNumberKey); }
			set { _properties.SetString(PhoneNumberKey, value); }
		}
		internal const string PhoneNumberKey = "phone";

		/// <summary> Имя диспетчера в Telegram. </summary>
		public string TelegramUsername
		{
			get { return _properties.GetString(TelegramUsernameKey); }
			set { _properties.SetString(TelegramUsernameKey, value); }
		}
		// Key of the Telegram user name among the account's properties.
		internal const string TelegramUsernameKey = "telegram";


		/// <summary> Конструктор редактора для свойств учётной записи. </summary>
		/// <param name="data"> Свойства учётной записи. </param>
		internal AccountExtraDataDtoEditor(AccountExtraDataDto data)
		{
			// The account id is copied and cannot be edited; Save writes it unchanged into the new
			// DTO.
			AccountId = data.AccountId;
			_properties = data.Properties.ToEditor();
		}

		/// <summary> Сохраняет внесённые изменения. </summary>
		/// <returns> Новый экземпляр с изменёнными свойствами. </returns>
		public AccountExtraDataDto Save()
		{
			// Produces a new DTO from the edited properties. The DTO this editor was created from
			// is not modified through Save.
			return new AccountExtraDataDto(AccountId, _properties.ToContainer());
		}
	}
}
