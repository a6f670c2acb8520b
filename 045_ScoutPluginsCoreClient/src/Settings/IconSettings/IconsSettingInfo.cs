/*
 * Describes IconsSetting to the settings infrastructure: its fixed id, its type, the reader and
 * writer used for serialization, and a new empty IconsSetting as the default.
 */
using System;
using Scout.Infrastructure.Client.Settings;
using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.Client.Settings.IconSettings {
	public class IconsSettingInfo: ISettingInfo {
		public Guid SettingId {
			get {
				return IconsSetting.Id;
			}
		}

		public bool IsInDefaultView {
			get;
			set;
		}

		public ICustomReader<ISetting> GetReader() {
			return new IconSettingReader();
		}

		public ICustomWriter<ISetting> GetWriter() {
			return new IconSettingWriter();
		}

		public Type SettingsType {
			get {
				return typeof( IconsSetting );
			}
		}

		public SettingViewInfo GetSettingViewInfo( ISetting setting, ISettingParams settingParams = null ) {
			// No view info is offered for this setting, whatever arguments are passed.
			return null;
		}

		public ISetting GetDefaultSettings() {
			return new IconsSetting();
		}
	}
}
