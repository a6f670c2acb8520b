/*
 * Delegate shape for repairing an existing setting configuration against tank parameters,
 * returning the configuration to use.
 */
using TankParameters = Scout.Plugins.Core.Fuel.Contracts.FuelTankParameters;
using Scout.Plugins.Core.Fuel.IxvoZo.V7.Configuration;
namespace Scout.Plugins.Core.Fuel.IxvoZo.V7.Settings.Common
{
    internal delegate SettingConfiguration SettingConfigurationFixer(SettingConfiguration existingConfiguration, TankParameters tankParameters);
}
