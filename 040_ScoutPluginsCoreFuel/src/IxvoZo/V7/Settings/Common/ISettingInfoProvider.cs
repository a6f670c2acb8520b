/*
 * Describes one setting type by id and descriptor; the internal provider adds tank-dependent
 * default, validation and repair methods whose signatures match the factory, validator and fixer
 * delegates.
 */
using TankParameters = Scout.Plugins.Core.Fuel.Contracts.FuelTankParameters;
using Scout.Plugins.Core.Fuel.IxvoZo.V7.Configuration;
using Scout.Plugins.Core.Fuel.IxvoZo.V7.Descriptors;
namespace Scout.Plugins.Core.Fuel.IxvoZo.V7.Settings.Common
{
    public interface ISettingInfo
    {
        string TypeId { get; }
        SettingDescriptor GetDescriptor();
    }

    internal interface ISettingInfoProvider : ISettingInfo
    {
        SettingConfiguration GetDefaultConfiguration(TankParameters tankParameters);
        bool IsValid(SettingConfiguration configuration, TankParameters tankParameters);
        SettingConfiguration TryFixConfiguration(SettingConfiguration existingConfiguration, TankParameters tankParameters);
    }
}
