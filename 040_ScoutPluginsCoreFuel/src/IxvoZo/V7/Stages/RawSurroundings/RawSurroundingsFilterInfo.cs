using System;
using Scout.Plugins.Core.Fuel.IxvoZo.V7.Descriptors;
using Scout.Plugins.Core.Fuel.IxvoZo.V7.Settings.Common;
using Scout.Plugins.Core.Fuel.IxvoZo.V7.Stages.Common;

namespace Scout.Plugins.Core.Fuel.IxvoZo.V7.Stages.RawSurroundings
{
    /// <summary>
    /// Registry entry of the raw surroundings stage; version 1 is the only one, other versions
    /// give null.
    /// </summary>
    internal sealed class RawSurroundingsFilterInfo : IStageInfoProvider
    {
        private static readonly StageDescriptor Descriptor = new StageDescriptor("RawSurroundings", "Raw surroundings filter", null, 1, new[]
        {
            SettingIds.MagicCorrectionInterval, SettingIds.LargeFuelingTankFraction, SettingIds.MinFuelingVolumeLPerMinute,
            SettingIds.UseMaxFuelingVolumeLPerMinute, SettingIds.MaxFuelingVolumeLPerMinute, SettingIds.MinDefuelingVolumeLPerMinute,
            SettingIds.UseMaxDefuelingVolumeLPerMinute, SettingIds.MaxDefuelingVolumeLPerMinute, SettingIds.UseMotorPeriods,
            SettingIds.UseSpecialRulesWhenMotorOff, SettingIds.MotorOffDurationToEventDurationRatio, SettingIds.MaxMotorOffLegalVolumeDecayL
        });

        public string Id => Descriptor.TypeId;

        public StageDescriptor GetDescriptor(int version) => version == Descriptor.Version ? Descriptor : null;

        public IStage GetStage(int version) => version == Descriptor.Version ? new RawSurroundingsFilter() : null;

        public SettingsBuildResult GetSettings(int version, ISettingsContainer settingsContainer)
        {
            if (version != Descriptor.Version || settingsContainer == null)
            {
                return new SettingsBuildResult(SettingsBuildErrorCode.InvalidConfiguration);
            }

            // Every setting the stage uses must be in the container.
            if (settingsContainer.TryGetSettingValue(SettingIds.MagicCorrectionInterval, out TimeSpan magicCorrectionInterval)
                && settingsContainer.TryGetSettingValue(SettingIds.LargeFuelingTankFraction, out double largeFuelingTankFraction)
                && settingsContainer.TryGetSettingValue(SettingIds.MinFuelingVolumeLPerMinute, out double minFuelingVolumeLPerMinute)
                && settingsContainer.TryGetSettingValue(SettingIds.UseMaxFuelingVolumeLPerMinute, out bool useMaxFuelingVolumeLPerMinute)
                && settingsContainer.TryGetSettingValue(SettingIds.MaxFuelingVolumeLPerMinute, out double maxFuelingVolumeLPerMinute)
                && settingsContainer.TryGetSettingValue(SettingIds.MinDefuelingVolumeLPerMinute, out double minDefuelingVolumeLPerMinute)
                && settingsContainer.TryGetSettingValue(SettingIds.UseMaxDefuelingVolumeLPerMinute, out bool useMaxDefuelingVolumeLPerMinute)
                && settingsContainer.TryGetSettingValue(SettingIds.MaxDefuelingVolumeLPerMinute, out double maxDefuelingVolumeLPerMinute)
                && settingsContainer.TryGetSettingValue(SettingIds.UseMotorPeriods, out bool useMotorPeriods)
                && settingsContainer.TryGetSettingValue(SettingIds.UseSpecialRulesWhenMotorOff, out bool useSpecialRulesWhenMotorOff)
                && settingsContainer.TryGetSettingValue(SettingIds.MotorOffDurationToEventDurationRatio, out double motorOffDurationToEventDurationRatio)
                && settingsContainer.TryGetSettingValue(SettingIds.MaxMotorOffLegalVolumeDecayL, out double maxMotorOffLegalVolumeDecayL))
            {
                return new SettingsBuildResult(new RawSurroundingsFilterSettings(magicCorrectionInterval, largeFuelingTankFraction,
                    minFuelingVolumeLPerMinute, useMaxFuelingVolumeLPerMinute, maxFuelingVolumeLPerMinute, minDefuelingVolumeLPerMinute,
                    useMaxDefuelingVolumeLPerMinute, maxDefuelingVolumeLPerMinute, useMotorPeriods, useSpecialRulesWhenMotorOff,
                    motorOffDurationToEventDurationRatio, maxMotorOffLegalVolumeDecayL));
            }

            return new SettingsBuildResult(SettingsBuildErrorCode.InvalidConfiguration);
        }
    }
}
