using System;
using System.Collections.Generic;
using Scout.Plugins.Core.Fuel.IxvoZo.V7.Configuration;
using Scout.Plugins.Core.Fuel.IxvoZo.V7.Descriptors;
using Scout.Plugins.Core.Fuel.IxvoZo.V7.Settings.Common;
using Scout.Plugins.Core.Fuel.IxvoZo.V7.Stages.Common;
using Scout.Plugins.Core.Fuel.IxvoZo.V7.Stages.RawSurroundings;
using Scout.Plugins.Core.Fuel.IxvoZo.V7.Stages.Surroundings;

namespace Scout.Plugins.Core.Fuel.IxvoZo.V7
{
    /// <summary>
    /// Registry of the V7 settings and stages, filled once by <see cref="Init"/> when the fuel
    /// module is plugged; lookups of unknown ids give null.
    /// </summary>
    public sealed class IxvozoV7InfoController
    {
        private static readonly IxvozoV7InfoController _instance = new IxvozoV7InfoController();

        private readonly object _sync = new object();
        private readonly Dictionary<string, ISettingInfoProvider> _settings = new Dictionary<string, ISettingInfoProvider>();
        private readonly StageInfoProvider _stages = new StageInfoProvider();
        private bool _isInitialized;

        public static IxvozoV7InfoController Instance => _instance;

        /// <summary>
        /// Later calls (the module may be plugged again) change nothing.
        /// </summary>
        public void Init()
        {
            lock (_sync)
            {
                if (_isInitialized)
                {
                    return;
                }

                // Defaults follow the V5 method: tank fractions of 0.2, half of its 30 minute
                // correction interval as margins, 0.5 L/min to fill and 2 L/min to drain, a
                // fueling kept when confirming points outweigh the others.
                AddDouble(SettingIds.SmallFuelingTankFraction, "Small fueling, share of tank", 0.2, 0.0, 1.0);
                AddDouble(SettingIds.LargeFuelingTankFraction, "Large fueling, share of tank", 0.2, 0.0, 1.0);
                AddTimeSpan(SettingIds.MinFuelingCheckDuration, "Min fueling check duration", TimeSpan.FromMinutes(5));
                AddTimeSpan(SettingIds.FuelingBaseMarginDuration, "Fueling margin", TimeSpan.FromMinutes(15));
                AddTimeSpan(SettingIds.DefuelingBaseMarginDuration, "Defueling margin", TimeSpan.FromMinutes(15));
                AddDouble(SettingIds.MinFuelingVolumeLPerMinute, "Min fueling rate, L/min", 0.5, 0.0, 1000.0);
                AddBoolean(SettingIds.UseMaxFuelingVolumeLPerMinute, "Limit fueling rate", false);
                AddDouble(SettingIds.MaxFuelingVolumeLPerMinute, "Max fueling rate, L/min", 200.0, 0.0, 1000.0);
                AddDouble(SettingIds.MinDefuelingVolumeLPerMinute, "Min defueling rate, L/min", 2.0, 0.0, 1000.0);
                AddBoolean(SettingIds.UseMaxDefuelingVolumeLPerMinute, "Limit defueling rate", false);
                AddDouble(SettingIds.MaxDefuelingVolumeLPerMinute, "Max defueling rate, L/min", 200.0, 0.0, 1000.0);
                AddDouble(SettingIds.FuelingSuccessRatio, "Fueling success ratio", 0.5, 0.0, 1.0);
                AddDouble(SettingIds.DefuelingSuccessRatio, "Defueling success ratio", 0.5, 0.0, 1.0);
                AddBoolean(SettingIds.LimitMaxMarginForSmallFuelings, "Limit margin of small fuelings", true);
                AddTimeSpan(SettingIds.MaxMarginForSmallFuelings, "Max margin of small fuelings", TimeSpan.FromMinutes(15));
                AddTimeSpan(SettingIds.MagicCorrectionInterval, "Raw readings correction interval", TimeSpan.FromMinutes(30));
                AddBoolean(SettingIds.UseMotorPeriods, "Use motor modes", true);
                AddBoolean(SettingIds.UseSpecialRulesWhenMotorOff, "Special rules when motor off", true);
                AddDouble(SettingIds.MotorOffDurationToEventDurationRatio, "Motor off share of defueling", 2.0 / 3, 0.0, 1.0);
                AddDouble(SettingIds.MaxMotorOffLegalVolumeDecayL, "Max level decay with motor off, L", 0.01, 0.0, 1000.0);

                _stages.Register(new SurroundingsFilterInfo());
                _stages.Register(new RawSurroundingsFilterInfo());
                _isInitialized = true;
            }
        }

        public ISettingInfo GetSettingInfo(string settingId) => GetSettingInfoProvider(settingId);

        internal ISettingInfoProvider GetSettingInfoProvider(string settingId)
        {
            return settingId != null && _settings.TryGetValue(settingId, out ISettingInfoProvider info) ? info : null;
        }

        internal IStageInfoProvider GetStageInfo(string stageId) => stageId == null ? null : _stages.GetInfo(stageId);

        private void AddDouble(string id, string name, double value, double lowerLimit, double upperLimit)
        {
            _settings[id] = new SettingInfo(new SettingDescriptor(id, name, null, SettingValueType.Double, lowerLimit, upperLimit), tank => SettingConfiguration.FromDoubleValue(id, value));
        }

        private void AddBoolean(string id, string name, bool value)
        {
            _settings[id] = new SettingInfo(new SettingDescriptor(id, name, null, SettingValueType.Boolean, null, null), tank => SettingConfiguration.FromBooleanValue(id, value));
        }

        private void AddTimeSpan(string id, string name, TimeSpan value)
        {
            _settings[id] = new SettingInfo(new SettingDescriptor(id, name, null, SettingValueType.Timespan, TimeSpan.Zero, TimeSpan.FromDays(1)), tank => SettingConfiguration.FromTimespanValue(id, value));
        }
    }
}
