using System;
using Scout.Plugins.Core.Fuel.IxvoZo.V7.Configuration;
using Scout.Plugins.Core.Fuel.IxvoZo.V7.Descriptors;
using TankParameters = Scout.Plugins.Core.Fuel.Contracts.FuelTankParameters;

namespace Scout.Plugins.Core.Fuel.IxvoZo.V7.Settings.Common
{
    /// <summary>
    /// One setting of the V7 algorithm: its descriptor and its default. A configuration is valid
    /// when it carries this setting's id and a value of the descriptor's type within its limits;
    /// an invalid one is fixed by falling back to the default.
    /// </summary>
    internal sealed class SettingInfo : ISettingInfoProvider
    {
        private readonly SettingDescriptor _descriptor;
        private readonly DefaultSettingConfigurationFactory _defaultFactory;

        public SettingInfo(SettingDescriptor descriptor, DefaultSettingConfigurationFactory defaultFactory)
        {
            _descriptor = descriptor;
            _defaultFactory = defaultFactory;
        }

        public string TypeId => _descriptor.TypeId;

        public SettingDescriptor GetDescriptor() => _descriptor;

        public SettingConfiguration GetDefaultConfiguration(TankParameters tankParameters) => _defaultFactory(tankParameters);

        public bool IsValid(SettingConfiguration configuration, TankParameters tankParameters)
        {
            if (configuration == null || configuration.TypeId != _descriptor.TypeId)
            {
                return false;
            }

            switch (_descriptor.ValueType)
            {
                case SettingValueType.Boolean:
                    return configuration.TryParseToBoolean(out bool _);
                case SettingValueType.Integer:
                    return configuration.TryParseToInt32(out int integerValue) && IsWithinLimits(integerValue);
                case SettingValueType.Double:
                    return configuration.TryParseToDouble(out double doubleValue) && IsWithinLimits(doubleValue);
                default:
                    return configuration.TryParseToTimespan(out TimeSpan timeSpanValue) && IsWithinLimits(timeSpanValue);
            }
        }

        public SettingConfiguration TryFixConfiguration(SettingConfiguration existingConfiguration, TankParameters tankParameters)
        {
            return IsValid(existingConfiguration, tankParameters) ? existingConfiguration : GetDefaultConfiguration(tankParameters);
        }

        // Limits are boxed values of the setting's own type; a missing limit leaves that side open.
        private bool IsWithinLimits(IComparable value)
        {
            return (_descriptor.LowerLimit == null || value.CompareTo(_descriptor.LowerLimit) >= 0)
                && (_descriptor.UpperLimit == null || value.CompareTo(_descriptor.UpperLimit) <= 0);
        }
    }
}
