/*
 * Builds the setting view model that matches a descriptor's value type, after parsing the stored
 * configuration into that type. A failed parse or an unlisted value type both yield null, so
 * callers must check the result. Timespan and SteppedTimespan parse the same way and differ only
 * in the class built; the stepped class also requires the descriptor to be a
 * SteppedSettingDescriptor<TimeSpan>.
 */
using System;
using System.Runtime.CompilerServices;
using Scout.Plugins.Core.Fuel.IxvoZo.V7.Configuration;
using Scout.Plugins.Core.Fuel.IxvoZo.V7.Descriptors;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.FuelLevel.ExpertMode.Settings
{
    internal static class SettingViewModelProvider
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static SettingViewModel GenerateSettingViewModel(SettingDescriptor settingDescriptor,
                                                                SettingConfiguration setting, Action wasChanged)
        {
            SettingValueType valueType = settingDescriptor.ValueType;

            switch (valueType)
            {
                case SettingValueType.Boolean:
                    bool boolValue;
                    // No default is substituted: a stored value that does not parse as a boolean
                    // makes the whole call return null, and the other cases behave the same way.
                    if (!setting.TryParseToBoolean(out boolValue))
                    {
                        return null;
                    }
                    return new BooleanSettingViewModel(settingDescriptor, boolValue, wasChanged);

                case SettingValueType.Integer:
                    int intValue;
                    if (!setting.TryParseToInt32(out intValue))
                    {
                        return null;
                    }
                    return new IntegerSettingViewModel(settingDescriptor, intValue, wasChanged);

                case SettingValueType.Double:
                    double doubleValue;
                    if (!setting.TryParseToDouble(out doubleValue))
                    {
                        return null;
                    }
                    return new DoubleSettingViewModel(settingDescriptor, doubleValue, wasChanged);

                case SettingValueType.Timespan:
                    TimeSpan timespanValue;
                    if (!setting.TryParseToTimespan(out timespanValue))
                    {
                        return null;
                    }
                    return new TimeSpanSettingViewModel(settingDescriptor, timespanValue, wasChanged);

                // Parsed the same way as plain Timespan; only the stepped view model snaps picker
                // input to the descriptor's steps.
                case SettingValueType.SteppedTimespan:
                    TimeSpan timespanSteppedValue;
                    if (!setting.TryParseToTimespan(out timespanSteppedValue))
                    {
                        return null;
                    }
                    return new SteppedTimeSpanSettingViewModel(settingDescriptor, timespanSteppedValue, wasChanged);

                // Value types without a case here return null instead of throwing.
                default:
                    return null;
            }
        }
    }
}
