using System;

using Scout.Infrastructure.Client.Settings;
using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Notifications.Client.Studio.Settings
{
	/// <summary>
	/// Registers StudioNotificationSettings with the settings system: id, storage, defaults and page.
	/// </summary>
	internal sealed class StudioNotificationSettingInfo : ISettingInfo
	{
		private readonly StudioNotificationSettingReader _reader = new StudioNotificationSettingReader();
		private readonly StudioNotificationSettingWriter _writer = new StudioNotificationSettingWriter();

		public Guid SettingId { get { return StudioNotificationSettingDefinitions.SettingId; } }

		public Type SettingsType { get { return typeof(StudioNotificationSettings); } }

		public bool IsInDefaultView { get { return true; } }

		public ICustomReader<ISetting> GetReader()
		{
			return _reader;
		}

		public ICustomWriter<ISetting> GetWriter()
		{
			return _writer;
		}

		public ISetting GetDefaultSettings()
		{
			return new StudioNotificationSettings();
		}

		public SettingViewInfo GetSettingViewInfo(ISetting setting, ISettingParams settingParams = null)
		{
			return new StudioNotificationSettingViewInfo(setting as StudioNotificationSettings ?? new StudioNotificationSettings());
		}
	}
}
