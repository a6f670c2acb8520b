/*
 * Delegate shape for producing a setting's default configuration from tank parameters, matching
 * ISettingInfoProvider.GetDefaultConfiguration.
 */
using TankParameters = Scout.Plugins.Core.Fuel.Contracts.FuelTankParameters;
using Scout.Plugins.Core.Fuel.IxvoZo.V7.Configuration;
namespace Scout.Plugins.Core.Fuel.IxvoZo.V7.Settings.Common
{
    internal delegate SettingConfiguration DefaultSettingConfigurationFactory(TankParameters tankParameters);
}
