/*
 * Looks up settings by id, either as a whole configuration or as a double, int, bool or TimeSpan
 * value chosen by the out argument's type; each method's bool tells whether the out value is
 * usable.
 */
using System;
using Scout.Plugins.Core.Fuel.IxvoZo.V7.Configuration;
namespace Scout.Plugins.Core.Fuel.IxvoZo.V7.Settings.Common
{
    public interface ISettingsContainer
    {
        bool TryGetSetting(string settingId, out SettingConfiguration result);
        bool TryGetSettingValue(string settingId, out double value);
        bool TryGetSettingValue(string settingId, out int value);
        bool TryGetSettingValue(string settingId, out bool value);
        bool TryGetSettingValue(string settingId, out TimeSpan value);
    }
}
