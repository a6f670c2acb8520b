/*
 * Delegate shape that decides whether a setting configuration is acceptable for the given tank
 * parameters.
 */
using TankParameters = Scout.Plugins.Core.Fuel.Contracts.FuelTankParameters;
using Scout.Plugins.Core.Fuel.IxvoZo.V7.Configuration;
namespace Scout.Plugins.Core.Fuel.IxvoZo.V7.Settings.Common
{
    internal delegate bool SettingConfigurationValidator(SettingConfiguration configuration, TankParameters tankParameters);
}
