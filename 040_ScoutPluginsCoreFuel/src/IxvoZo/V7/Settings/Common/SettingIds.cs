namespace Scout.Plugins.Core.Fuel.IxvoZo.V7.Settings.Common
{
    /// <summary>
    /// Ids of the V7 settings, as stored in configurations and looked up in containers.
    /// </summary>
    internal static class SettingIds
    {
        public const string SmallFuelingTankFraction = "SmallFuelingTankFraction";
        public const string LargeFuelingTankFraction = "LargeFuelingTankFraction";
        public const string MinFuelingCheckDuration = "MinFuelingCheckDuration";
        public const string FuelingBaseMarginDuration = "FuelingBaseMarginDuration";
        public const string DefuelingBaseMarginDuration = "DefuelingBaseMarginDuration";
        public const string MinFuelingVolumeLPerMinute = "MinFuelingVolumeLPerMinute";
        public const string UseMaxFuelingVolumeLPerMinute = "UseMaxFuelingVolumeLPerMinute";
        public const string MaxFuelingVolumeLPerMinute = "MaxFuelingVolumeLPerMinute";
        public const string MinDefuelingVolumeLPerMinute = "MinDefuelingVolumeLPerMinute";
        public const string UseMaxDefuelingVolumeLPerMinute = "UseMaxDefuelingVolumeLPerMinute";
        public const string MaxDefuelingVolumeLPerMinute = "MaxDefuelingVolumeLPerMinute";
        public const string FuelingSuccessRatio = "FuelingSuccessRatio";
        public const string DefuelingSuccessRatio = "DefuelingSuccessRatio";
        public const string LimitMaxMarginForSmallFuelings = "LimitMaxMarginForSmallFuelings";
        public const string MaxMarginForSmallFuelings = "MaxMarginForSmallFuelings";
        public const string MagicCorrectionInterval = "MagicCorrectionInterval";
        public const string UseMotorPeriods = "UseMotorPeriods";
        public const string UseSpecialRulesWhenMotorOff = "UseSpecialRulesWhenMotorOff";
        public const string MotorOffDurationToEventDurationRatio = "MotorOffDurationToEventDurationRatio";
        public const string MaxMotorOffLegalVolumeDecayL = "MaxMotorOffLegalVolumeDecayL";
    }
}
