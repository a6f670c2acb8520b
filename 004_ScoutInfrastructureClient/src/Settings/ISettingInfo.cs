using System;
using Scout.Infrastructure.Serialization;

namespace Scout.Infrastructure.Client.Settings
{
    /// <summary>
    /// Describes a settings type to SettingsController: its id, how it is stored, its defaults
    /// and its editor.
    /// </summary>
    public interface ISettingInfo
    {
        Guid SettingId { get; }

        Type SettingsType { get; }

        /// <summary>
        /// Shown when ShowSettings is called without naming the settings.
        /// </summary>
        bool IsInDefaultView { get; }

        ICustomReader<ISetting> GetReader();

        ICustomWriter<ISetting> GetWriter();

        ISetting GetDefaultSettings();

        SettingViewInfo GetSettingViewInfo(ISetting setting, ISettingParams settingParams = null);
    }
}
