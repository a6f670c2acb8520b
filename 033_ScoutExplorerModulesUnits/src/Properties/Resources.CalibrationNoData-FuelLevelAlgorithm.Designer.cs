namespace Scout.Explorer.Modules.Units.Properties {
    public partial class Resources {
        
        public static string CalibrationNoData {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("CalibrationNoData", resourceCulture);
            }
        }
        
        public static string DigitalSensorList_NameColumnHeader {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("DigitalSensorList_NameColumnHeader", resourceCulture);
            }
        }
        
        public static string DigitalSensorList_NumberColumnHeader {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("DigitalSensorList_NumberColumnHeader", resourceCulture);
            }
        }
        
        public static string DigitalSensorList_Title {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("DigitalSensorList_Title", resourceCulture);
            }
        }
        
        public static string DiscreteSensorList_CheckedTextColumnHeader {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("DiscreteSensorList_CheckedTextColumnHeader", resourceCulture);
            }
        }
        
        public static string DiscreteSensorList_IsEnabledColumnHeader {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("DiscreteSensorList_IsEnabledColumnHeader", resourceCulture);
            }
        }
        
        public static string DiscreteSensorList_IsInvertedColumnHeader {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("DiscreteSensorList_IsInvertedColumnHeader", resourceCulture);
            }
        }
        
        public static string DiscreteSensorList_NameColumnHeader {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("DiscreteSensorList_NameColumnHeader", resourceCulture);
            }
        }
        
        public static string DiscreteSensorList_NumberColumnHeader {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("DiscreteSensorList_NumberColumnHeader", resourceCulture);
            }
        }
        
        public static string DiscreteSensorList_Title {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("DiscreteSensorList_Title", resourceCulture);
            }
        }
        
        public static string DiscreteSensorList_UncheckedTextColumnHeader {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("DiscreteSensorList_UncheckedTextColumnHeader", resourceCulture);
            }
        }
        
        public static string FilterApplyTargetsViewModel_AreYouShureForSeveral {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("FilterApplyTargetsViewModel_AreYouShureForSeveral", resourceCulture);
            }
        }
        
        public static string FilterApplyTargetsViewModel_AreYouShurForOne {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("FilterApplyTargetsViewModel_AreYouShurForOne", resourceCulture);
            }
        }
        
        public static string FilterApplyTargetsViewModel_FilterApplyQuestionTitle {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("FilterApplyTargetsViewModel_FilterApplyQuestionTitle", resourceCulture);
            }
        }
        
        public static string FilterApplyTargetsViewModel_Header {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("FilterApplyTargetsViewModel_Header", resourceCulture);
            }
        }
        
        public static string FilterApplyTargetsViewModel_TargetsCountText {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("FilterApplyTargetsViewModel_TargetsCountText", resourceCulture);
            }
        }
        
        public static string Filtration_AltitudeHeader {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("Filtration_AltitudeHeader", resourceCulture);
            }
        }
        
        public static string Filtration_BreakGroupHeader {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("Filtration_BreakGroupHeader", resourceCulture);
            }
        }
        
        public static string Filtration_MaxMoveSpeedLabel {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("Filtration_MaxMoveSpeedLabel", resourceCulture);
            }
        }
        
        public static string Filtration_MinBreakTimeLabel {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("Filtration_MinBreakTimeLabel", resourceCulture);
            }
        }
        
        public static string Filtration_MinMoveMileageLabel {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("Filtration_MinMoveMileageLabel", resourceCulture);
            }
        }
        
        public static string Filtration_MinMoveSpeedLabel {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("Filtration_MinMoveSpeedLabel", resourceCulture);
            }
        }
        
        public static string Filtration_MinSatteliteCountDescription {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("Filtration_MinSatteliteCountDescription", resourceCulture);
            }
        }
        
        public static string Filtration_MinSatteliteCountLabel {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("Filtration_MinSatteliteCountLabel", resourceCulture);
            }
        }
        
        public static string Filtration_MinStopTimeLabel {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("Filtration_MinStopTimeLabel", resourceCulture);
            }
        }
        
        public static string Filtration_MinTralMileageMLabel {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("Filtration_MinTralMileageMLabel", resourceCulture);
            }
        }
        
        public static string Filtration_MoveGroupHeader {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("Filtration_MoveGroupHeader", resourceCulture);
            }
        }
        
        public static string Filtration_SmoothingAccelerationThresholdLabel {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("Filtration_SmoothingAccelerationThresholdLabel", resourceCulture);
            }
        }
        
        public static string Filtration_SmoothingVelocityThresholdLabel {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("Filtration_SmoothingVelocityThresholdLabel", resourceCulture);
            }
        }
        
        public static string Filtration_Title {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("Filtration_Title", resourceCulture);
            }
        }
        
        public static string Filtration_UseAltitudeLabel {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("Filtration_UseAltitudeLabel", resourceCulture);
            }
        }
        
        public static string Filtration_UseEngineFilterLabel {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("Filtration_UseEngineFilterLabel", resourceCulture);
            }
        }
        
        public static string Filtration_VelocitySmoothingHeader {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("Filtration_VelocitySmoothingHeader", resourceCulture);
            }
        }
        
        public static string FiltrationView_ApplyForUnitsGroup {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("FiltrationView_ApplyForUnitsGroup", resourceCulture);
            }
        }
        
        public static string FiltrationViewModel_Profiles_not_updated {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("FiltrationViewModel_Profiles_not_updated", resourceCulture);
            }
        }
        
        public static string FiltrationViewModel_Profiles_updated {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("FiltrationViewModel_Profiles_updated", resourceCulture);
            }
        }
        
        public static string FuelAlgorithmSettingsView_MinDefuelingVolumeLPerHourLabel1 {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("FuelAlgorithmSettingsView_MinDefuelingVolumeLPerHourLabel1", resourceCulture);
            }
        }
        
        public static string FuelAlgorithmSettingsView_MinDefuelingVolumeLPerHourTag {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("FuelAlgorithmSettingsView_MinDefuelingVolumeLPerHourTag", resourceCulture);
            }
        }
        
        public static string FuelAlgorithmSettingsView_UseMinDefuelingVolumeLPerHourLabel {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("FuelAlgorithmSettingsView_UseMinDefuelingVolumeLPerHourLabel", resourceCulture);
            }
        }
        
        public static string FuelAlgorithmSettingsView_UseSpecialRulesWhenMotorOffLabel {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("FuelAlgorithmSettingsView_UseSpecialRulesWhenMotorOffLabel", resourceCulture);
            }
        }
        
        public static string FuelAlgorithmSettingsViewModel_CorrectionIntervalDurationIsEmpty {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("FuelAlgorithmSettingsViewModel_CorrectionIntervalDurationIsEmpty", resourceCulture);
            }
        }
        
        public static string FuelAlgorithmSettingsViewModel_CorrectionIntervalDurationIsLarge {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("FuelAlgorithmSettingsViewModel_CorrectionIntervalDurationIsLarge", resourceCulture);
            }
        }
        
        public static string FuelAlgorithmSettingsViewModel_CorrectionIntervalDurationIsSmall {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("FuelAlgorithmSettingsViewModel_CorrectionIntervalDurationIsSmall", resourceCulture);
            }
        }
        
        public static string FuelAlgorithmSettingsViewModel_MinDefuelingRateLPerHour {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("FuelAlgorithmSettingsViewModel_MinDefuelingRateLPerHour", resourceCulture);
            }
        }
        
        public static string FuelAlgorithmSettingsViewModel_MinDefuelingVolumeIsEmpty {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("FuelAlgorithmSettingsViewModel_MinDefuelingVolumeIsEmpty", resourceCulture);
            }
        }
        
        public static string FuelAlgorithmSettingsViewModel_MinDefuelingVolumeIsLarge {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("FuelAlgorithmSettingsViewModel_MinDefuelingVolumeIsLarge", resourceCulture);
            }
        }
        
        public static string FuelAlgorithmSettingsViewModel_MinDefuelingVolumeIsSmall {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("FuelAlgorithmSettingsViewModel_MinDefuelingVolumeIsSmall", resourceCulture);
            }
        }
        
        public static string FuelAlgorithmSettingsViewModel_MinDefuelingVolumeLPerHourInvalidText_Empty {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("FuelAlgorithmSettingsViewModel_MinDefuelingVolumeLPerHourInvalidText_Empty", resourceCulture);
            }
        }
        
        public static string FuelAlgorithmSettingsViewModel_MinDurationBetweenEventsIsEmpty {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("FuelAlgorithmSettingsViewModel_MinDurationBetweenEventsIsEmpty", resourceCulture);
            }
        }
        
        public static string FuelAlgorithmSettingsViewModel_MinDurationBetweenEventsIsLarge {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("FuelAlgorithmSettingsViewModel_MinDurationBetweenEventsIsLarge", resourceCulture);
            }
        }
        
        public static string FuelAlgorithmSettingsViewModel_MinDurationBetweenEventsIsSmall {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("FuelAlgorithmSettingsViewModel_MinDurationBetweenEventsIsSmall", resourceCulture);
            }
        }
        
        public static string FuelAlgorithmSettingsViewModel_MinFuelingVolumeIsEmpty {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("FuelAlgorithmSettingsViewModel_MinFuelingVolumeIsEmpty", resourceCulture);
            }
        }
        
        public static string FuelAlgorithmSettingsViewModel_MinFuelingVolumeIsLarge {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("FuelAlgorithmSettingsViewModel_MinFuelingVolumeIsLarge", resourceCulture);
            }
        }
        
        public static string FuelAlgorithmSettingsViewModel_MinFuelingVolumeIsSmall {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("FuelAlgorithmSettingsViewModel_MinFuelingVolumeIsSmall", resourceCulture);
            }
        }
        
        public static string FuelAlgorithmSettingsViewModel_MinParkingDurationIsEmpty {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("FuelAlgorithmSettingsViewModel_MinParkingDurationIsEmpty", resourceCulture);
            }
        }
        
        public static string FuelAlgorithmSettingsViewModel_MinParkingDurationIsLarge {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("FuelAlgorithmSettingsViewModel_MinParkingDurationIsLarge", resourceCulture);
            }
        }
        
        public static string FuelAlgorithmSettingsViewModel_MinParkingDurationIsSmall {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("FuelAlgorithmSettingsViewModel_MinParkingDurationIsSmall", resourceCulture);
            }
        }
        
        public static string FuelAlgorithmSettingsViewModel_ResamplingIntervalIsEmpty {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("FuelAlgorithmSettingsViewModel_ResamplingIntervalIsEmpty", resourceCulture);
            }
        }
        
        public static string FuelAlgorithmSettingsViewModel_ResamplingIntervalIsLarge {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("FuelAlgorithmSettingsViewModel_ResamplingIntervalIsLarge", resourceCulture);
            }
        }
        
        public static string FuelAlgorithmSettingsViewModel_ResamplingIntervalIsSmall {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("FuelAlgorithmSettingsViewModel_ResamplingIntervalIsSmall", resourceCulture);
            }
        }
        
        public static string FuelCountingCalibration_CalculateCommand {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("FuelCountingCalibration_CalculateCommand", resourceCulture);
            }
        }
        
        public static string FuelCountingCalibration_DescriptionText {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("FuelCountingCalibration_DescriptionText", resourceCulture);
            }
        }
        
        public static string FuelCountingCalibration_FuelVolumeLabel {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("FuelCountingCalibration_FuelVolumeLabel", resourceCulture);
            }
        }
        
        public static string FuelCountingCalibration_ImpulseCountLabel {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("FuelCountingCalibration_ImpulseCountLabel", resourceCulture);
            }
        }
        
        public static string FuelCountingCalibration_ImpulsesByLiterLabel {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("FuelCountingCalibration_ImpulsesByLiterLabel", resourceCulture);
            }
        }
        
        public static string FuelCountingCalibration_ImpulsesByLiterMeasureUnitText {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("FuelCountingCalibration_ImpulsesByLiterMeasureUnitText", resourceCulture);
            }
        }
        
        public static string FuelCountingCalibration_IntervalBeginLabel {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("FuelCountingCalibration_IntervalBeginLabel", resourceCulture);
            }
        }
        
        public static string FuelCountingCalibration_IntervalEndLabel {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("FuelCountingCalibration_IntervalEndLabel", resourceCulture);
            }
        }
        
        public static string FuelCountingCalibration_ThereAreNoImpulsesMessage {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("FuelCountingCalibration_ThereAreNoImpulsesMessage", resourceCulture);
            }
        }
        
        public static string FuelCountingCalibration_Title {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("FuelCountingCalibration_Title", resourceCulture);
            }
        }
        
        public static string FuelerSectSensor_EmptyName {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("FuelerSectSensor_EmptyName", resourceCulture);
            }
        }
        
        public static string FuelLevelAlgorithm_CorrectionIntervalDurationMinutes {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("FuelLevelAlgorithm_CorrectionIntervalDurationMinutes", resourceCulture);
            }
        }
        
        public static string FuelLevelAlgorithm_CorrectionIntervalDurationMinutes_Tag {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("FuelLevelAlgorithm_CorrectionIntervalDurationMinutes_Tag", resourceCulture);
            }
        }
        
        public static string FuelLevelAlgorithm_CountFuelInBreaks {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("FuelLevelAlgorithm_CountFuelInBreaks", resourceCulture);
            }
        }
        
        public static string FuelLevelAlgorithm_Default {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("FuelLevelAlgorithm_Default", resourceCulture);
            }
        }
        
        public static string FuelLevelAlgorithm_DescriptionDateDeterminationMethod {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("FuelLevelAlgorithm_DescriptionDateDeterminationMethod", resourceCulture);
            }
        }
        
        public static string FuelLevelAlgorithm_DescriptionIgnitionTransient {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("FuelLevelAlgorithm_DescriptionIgnitionTransient", resourceCulture);
            }
        }
        
        public static string FuelLevelAlgorithm_IgnoreDefuelingsOnTheMove {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("FuelLevelAlgorithm_IgnoreDefuelingsOnTheMove", resourceCulture);
            }
        }
        
        public static string FuelLevelAlgorithm_IgnoreFuelingsOnTheMove {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("FuelLevelAlgorithm_IgnoreFuelingsOnTheMove", resourceCulture);
            }
        }
        
        public static string FuelLevelAlgorithm_IntervalClarifyStartFuelEvents {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("FuelLevelAlgorithm_IntervalClarifyStartFuelEvents", resourceCulture);
            }
        }
        
        public static string FuelLevelAlgorithm_IntervalClarifyStartFuelEvents_Tag {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("FuelLevelAlgorithm_IntervalClarifyStartFuelEvents_Tag", resourceCulture);
            }
        }
    }
}
