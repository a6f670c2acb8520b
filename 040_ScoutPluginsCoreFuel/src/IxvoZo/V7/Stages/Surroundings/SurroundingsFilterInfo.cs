using System;
using Scout.Plugins.Core.Fuel.IxvoZo.V7.Descriptors;
using Scout.Plugins.Core.Fuel.IxvoZo.V7.Settings.Common;
using Scout.Plugins.Core.Fuel.IxvoZo.V7.Stages.Common;

namespace Scout.Plugins.Core.Fuel.IxvoZo.V7.Stages.Surroundings
{
    /// <summary>
    /// Registry entry of the surroundings stage; version 1 is the only one, other versions give
    /// null.
    /// </summary>
    internal sealed class SurroundingsFilterInfo : IStageInfoProvider
    {
        private static readonly StageDescriptor Descriptor = new StageDescriptor("Surroundings", "Surroundings filter", null, 1, new[]
        {
            SettingIds.SmallFuelingTankFraction, SettingIds.MinFuelingCheckDuration, SettingIds.FuelingBaseMarginDuration,
            SettingIds.DefuelingBaseMarginDuration, SettingIds.MinFuelingVolumeLPerMinute, SettingIds.UseMaxFuelingVolumeLPerMinute,
            SettingIds.MaxFuelingVolumeLPerMinute, SettingIds.MinDefuelingVolumeLPerMinute, SettingIds.UseMaxDefuelingVolumeLPerMinute,
            SettingIds.MaxDefuelingVolumeLPerMinute, SettingIds.FuelingSuccessRatio, SettingIds.DefuelingSuccessRatio,
            SettingIds.LimitMaxMarginForSmallFuelings, SettingIds.MaxMarginForSmallFuelings, SettingIds.UseMotorPeriods,
            SettingIds.UseSpecialRulesWhenMotorOff
        });

        public string Id => Descriptor.TypeId;

        public StageDescriptor GetDescriptor(int version) => version == Descriptor.Version ? Descriptor : null;

        public IStage GetStage(int version) => version == Descriptor.Version ? new SurroundingsFilter() : null;

        public SettingsBuildResult GetSettings(int version, ISettingsContainer settingsContainer)
        {
            if (version != Descriptor.Version || settingsContainer == null)
            {
                return new SettingsBuildResult(SettingsBuildErrorCode.InvalidConfiguration);
            }

            // Every setting the stage uses must be in the container.
            if (settingsContainer.TryGetSettingValue(SettingIds.SmallFuelingTankFraction, out double smallFuelingTankFraction)
                && settingsContainer.TryGetSettingValue(SettingIds.MinFuelingCheckDuration, out TimeSpan minFuelingCheckDuration)
                && settingsContainer.TryGetSettingValue(SettingIds.FuelingBaseMarginDuration, out TimeSpan fuelingBaseMarginDuration)
                && settingsContainer.TryGetSettingValue(SettingIds.DefuelingBaseMarginDuration, out TimeSpan defuelingBaseMarginDuration)
                && settingsContainer.TryGetSettingValue(SettingIds.MinFuelingVolumeLPerMinute, out double minFuelingVolumeLPerMinute)
                && settingsContainer.TryGetSettingValue(SettingIds.UseMaxFuelingVolumeLPerMinute, out bool useMaxFuelingVolumeLPerMinute)
                && settingsContainer.TryGetSettingValue(SettingIds.MaxFuelingVolumeLPerMinute, out double maxFuelingVolumeLPerMinute)
                && settingsContainer.TryGetSettingValue(SettingIds.MinDefuelingVolumeLPerMinute, out double minDefuelingVolumeLPerMinute)
                && settingsContainer.TryGetSettingValue(SettingIds.UseMaxDefuelingVolumeLPerMinute, out bool useMaxDefuelingVolumeLPerMinute)
                && settingsContainer.TryGetSettingValue(SettingIds.MaxDefuelingVolumeLPerMinute, out double maxDefuelingVolumeLPerMinute)
                && settingsContainer.TryGetSettingValue(SettingIds.FuelingSuccessRatio, out double fuelingSuccessRatio)
                && settingsContainer.TryGetSettingValue(SettingIds.DefuelingSuccessRatio, out double defuelingSuccessRatio)
                && settingsContainer.TryGetSettingValue(SettingIds.LimitMaxMarginForSmallFuelings, out bool limitMaxMarginForSmallFuelings)
                && settingsContainer.TryGetSettingValue(SettingIds.MaxMarginForSmallFuelings, out TimeSpan maxMarginForSmallFuelings)
                && settingsContainer.TryGetSettingValue(SettingIds.UseMotorPeriods, out bool useMotorPeriods)
                && settingsContainer.TryGetSettingValue(SettingIds.UseSpecialRulesWhenMotorOff, out bool useSpecialRulesWhenMotorOff))
            {
                return new SettingsBuildResult(new SurroundingsFilterSettings(smallFuelingTankFraction, minFuelingCheckDuration,
                    fuelingBaseMarginDuration, defuelingBaseMarginDuration, minFuelingVolumeLPerMinute, useMaxFuelingVolumeLPerMinute,
                    maxFuelingVolumeLPerMinute, minDefuelingVolumeLPerMinute, useMaxDefuelingVolumeLPerMinute, maxDefuelingVolumeLPerMinute,
                    fuelingSuccessRatio, defuelingSuccessRatio, limitMaxMarginForSmallFuelings, maxMarginForSmallFuelings, useMotorPeriods,
                    useSpecialRulesWhenMotorOff));
            }

            return new SettingsBuildResult(SettingsBuildErrorCode.InvalidConfiguration);
        }
    }
}
