namespace Scout.Explorer.Modules.Units.Properties {
    // The keys read by the units module that the other designer parts lack; the .resx holds
    // them beside the others.
    public partial class Resources {
        
        public static string ArbitrarySensor_ConfigView_LoopMessage {
            get {
                return ResourceManager.GetString("ArbitrarySensor_ConfigView_LoopMessage", resourceCulture);
            }
        }
        
        public static string ArbitrarySensor_ConfigView_ParameterEmpty {
            get {
                return ResourceManager.GetString("ArbitrarySensor_ConfigView_ParameterEmpty", resourceCulture);
            }
        }
        
        public static string Defueling {
            get {
                return ResourceManager.GetString("Defueling", resourceCulture);
            }
        }
        
        public static string FuelAlgorithmSettingsViewModel_InvalidFormat {
            get {
                return ResourceManager.GetString("FuelAlgorithmSettingsViewModel_InvalidFormat", resourceCulture);
            }
        }
        
        public static string FuelLevelAlgorithm_SettingsDefaultFileName {
            get {
                return ResourceManager.GetString("FuelLevelAlgorithm_SettingsDefaultFileName", resourceCulture);
            }
        }
        
        public static string Fueling {
            get {
                return ResourceManager.GetString("Fueling", resourceCulture);
            }
        }
        
        public static string UnitGroupsSettingView_AggregateDetailText {
            get {
                return ResourceManager.GetString("UnitGroupsSettingView_AggregateDetailText", resourceCulture);
            }
        }
        
        public static string UnitGroupsSettingView_AggregateNameText {
            get {
                return ResourceManager.GetString("UnitGroupsSettingView_AggregateNameText", resourceCulture);
            }
        }
        
        public static string UnitGroupsSettingView_AggregateTypeText {
            get {
                return ResourceManager.GetString("UnitGroupsSettingView_AggregateTypeText", resourceCulture);
            }
        }
        
        public static string UnitGroupsSettingView_BasicSensorDeviceEntryText {
            get {
                return ResourceManager.GetString("UnitGroupsSettingView_BasicSensorDeviceEntryText", resourceCulture);
            }
        }
        
        public static string UnitGroupsSettingView_BasicSensorNameText {
            get {
                return ResourceManager.GetString("UnitGroupsSettingView_BasicSensorNameText", resourceCulture);
            }
        }
        
        public static string UnitGroupsSettingView_BasicSensorNativeNumberText {
            get {
                return ResourceManager.GetString("UnitGroupsSettingView_BasicSensorNativeNumberText", resourceCulture);
            }
        }
        
        public static string UnitGroupsSettingView_BasicSensorTypeText {
            get {
                return ResourceManager.GetString("UnitGroupsSettingView_BasicSensorTypeText", resourceCulture);
            }
        }
        
        public static string UnitGroupsSettingView_CalibrationPointInputText {
            get {
                return ResourceManager.GetString("UnitGroupsSettingView_CalibrationPointInputText", resourceCulture);
            }
        }
        
        public static string UnitGroupsSettingView_CalibrationPointOutputText {
            get {
                return ResourceManager.GetString("UnitGroupsSettingView_CalibrationPointOutputText", resourceCulture);
            }
        }
        
        public static string UnitGroupsSettingView_Combined {
            get {
                return ResourceManager.GetString("UnitGroupsSettingView_Combined", resourceCulture);
            }
        }
        
        public static string UnitGroupsSettingView_DevicePortText {
            get {
                return ResourceManager.GetString("UnitGroupsSettingView_DevicePortText", resourceCulture);
            }
        }
        
        public static string UnitGroupsSettingView_ExportFilterOptionsFileName {
            get {
                return ResourceManager.GetString("UnitGroupsSettingView_ExportFilterOptionsFileName", resourceCulture);
            }
        }
        
        public static string UnitGroupsSettingView_ExportSensorSettingsFileName {
            get {
                return ResourceManager.GetString("UnitGroupsSettingView_ExportSensorSettingsFileName", resourceCulture);
            }
        }
        
        public static string UnitGroupsSettingView_False {
            get {
                return ResourceManager.GetString("UnitGroupsSettingView_False", resourceCulture);
            }
        }
        
        public static string UnitGroupsSettingView_IsEnabledText {
            get {
                return ResourceManager.GetString("UnitGroupsSettingView_IsEnabledText", resourceCulture);
            }
        }
        
        public static string UnitGroupsSettingView_IsInvertedText {
            get {
                return ResourceManager.GetString("UnitGroupsSettingView_IsInvertedText", resourceCulture);
            }
        }
        
        public static string UnitGroupsSettingView_IsOverridenText {
            get {
                return ResourceManager.GetString("UnitGroupsSettingView_IsOverridenText", resourceCulture);
            }
        }
        
        public static string UnitGroupsSettingView_MaxMovementSpeedText {
            get {
                return ResourceManager.GetString("UnitGroupsSettingView_MaxMovementSpeedText", resourceCulture);
            }
        }
        
        public static string UnitGroupsSettingView_MinBreakDurationVelocityText {
            get {
                return ResourceManager.GetString("UnitGroupsSettingView_MinBreakDurationVelocityText", resourceCulture);
            }
        }
        
        public static string UnitGroupsSettingView_MinMovementMileageText {
            get {
                return ResourceManager.GetString("UnitGroupsSettingView_MinMovementMileageText", resourceCulture);
            }
        }
        
        public static string UnitGroupsSettingView_MinMovementSpeedText {
            get {
                return ResourceManager.GetString("UnitGroupsSettingView_MinMovementSpeedText", resourceCulture);
            }
        }
        
        public static string UnitGroupsSettingView_MinParkingDurationText {
            get {
                return ResourceManager.GetString("UnitGroupsSettingView_MinParkingDurationText", resourceCulture);
            }
        }
        
        public static string UnitGroupsSettingView_MinSatellitesCountText {
            get {
                return ResourceManager.GetString("UnitGroupsSettingView_MinSatellitesCountText", resourceCulture);
            }
        }
        
        public static string UnitGroupsSettingView_MinTralMileageText {
            get {
                return ResourceManager.GetString("UnitGroupsSettingView_MinTralMileageText", resourceCulture);
            }
        }
        
        public static string UnitGroupsSettingView_MotorSensorAdjustmentText {
            get {
                return ResourceManager.GetString("UnitGroupsSettingView_MotorSensorAdjustmentText", resourceCulture);
            }
        }
        
        public static string UnitGroupsSettingView_SensorNameText {
            get {
                return ResourceManager.GetString("UnitGroupsSettingView_SensorNameText", resourceCulture);
            }
        }
        
        public static string UnitGroupsSettingView_SensorNumberText {
            get {
                return ResourceManager.GetString("UnitGroupsSettingView_SensorNumberText", resourceCulture);
            }
        }
        
        public static string UnitGroupsSettingView_SensorTypeText {
            get {
                return ResourceManager.GetString("UnitGroupsSettingView_SensorTypeText", resourceCulture);
            }
        }
        
        public static string UnitGroupsSettingView_SmoothAccelThresholdText {
            get {
                return ResourceManager.GetString("UnitGroupsSettingView_SmoothAccelThresholdText", resourceCulture);
            }
        }
        
        public static string UnitGroupsSettingView_SmoothVelThresholdText {
            get {
                return ResourceManager.GetString("UnitGroupsSettingView_SmoothVelThresholdText", resourceCulture);
            }
        }
        
        public static string UnitGroupsSettingView_TerminalSerialNumberText {
            get {
                return ResourceManager.GetString("UnitGroupsSettingView_TerminalSerialNumberText", resourceCulture);
            }
        }
        
        public static string UnitGroupsSettingView_True {
            get {
                return ResourceManager.GetString("UnitGroupsSettingView_True", resourceCulture);
            }
        }
        
        public static string UnitGroupsSettingView_UnitNameText {
            get {
                return ResourceManager.GetString("UnitGroupsSettingView_UnitNameText", resourceCulture);
            }
        }
        
        public static string UnitGroupsSettingView_UseAltitudeText {
            get {
                return ResourceManager.GetString("UnitGroupsSettingView_UseAltitudeText", resourceCulture);
            }
        }
        
        public static string Clipboard_ClearClipboardExceptionMessage {
            get {
                return ResourceManager.GetString("Clipboard_ClearClipboardExceptionMessage", resourceCulture);
            }
        }
        
        public static string TableCaption {
            get {
                return ResourceManager.GetString("TableCaption", resourceCulture);
            }
        }
        
        public static string ChartCaption {
            get {
                return ResourceManager.GetString("ChartCaption", resourceCulture);
            }
        }
        
        public static string PreprocessingStageCaption {
            get {
                return ResourceManager.GetString("PreprocessingStageCaption", resourceCulture);
            }
        }
        
        public static string PreprocessingStageDescription {
            get {
                return ResourceManager.GetString("PreprocessingStageDescription", resourceCulture);
            }
        }
        
        public static string FuelLevelSensorConfigurationExpertModeDialogTitle {
            get {
                return ResourceManager.GetString("FuelLevelSensorConfigurationExpertModeDialogTitle", resourceCulture);
            }
        }
        
        public static string FuelLevelSensorConfigurationBuildStatisticRequestNullResult {
            get {
                return ResourceManager.GetString("FuelLevelSensorConfigurationBuildStatisticRequestNullResult", resourceCulture);
            }
        }
        
        public static string FuelLevelSensorConfigurationBuildStatisticRequestErrorMessage {
            get {
                return ResourceManager.GetString("FuelLevelSensorConfigurationBuildStatisticRequestErrorMessage", resourceCulture);
            }
        }
        
        public static string FuelLevelSensorConfigurationBuildStatisticRequestBadResult {
            get {
                return ResourceManager.GetString("FuelLevelSensorConfigurationBuildStatisticRequestBadResult", resourceCulture);
            }
        }
        
        public static string FuelLevelSensorConfigurationBuildStatisticNoDataLoaded {
            get {
                return ResourceManager.GetString("FuelLevelSensorConfigurationBuildStatisticNoDataLoaded", resourceCulture);
            }
        }
        
        public static string Error_StartDateIsNotSet {
            get {
                return ResourceManager.GetString("Error_StartDateIsNotSet", resourceCulture);
            }
        }
        
        public static string Error_EndDateIsNotSet {
            get {
                return ResourceManager.GetString("Error_EndDateIsNotSet", resourceCulture);
            }
        }
        
        public static string Error_MaxPeriodIs {
            get {
                return ResourceManager.GetString("Error_MaxPeriodIs", resourceCulture);
            }
        }
        
        public static string Error_MaxPeriodIsDays {
            get {
                return ResourceManager.GetString("Error_MaxPeriodIsDays", resourceCulture);
            }
        }
        
        public static string Error_FuelLevelSensorNotConfigured {
            get {
                return ResourceManager.GetString("Error_FuelLevelSensorNotConfigured", resourceCulture);
            }
        }
        
        public static string Error_FuelLevelAlgorithm_StatisticRequestCanceledOrException {
            get {
                return ResourceManager.GetString("Error_FuelLevelAlgorithm_StatisticRequestCanceledOrException", resourceCulture);
            }
        }
        
        public static string Error_FuelLevelAlgorithm_StatisticRequestReturnedNoData {
            get {
                return ResourceManager.GetString("Error_FuelLevelAlgorithm_StatisticRequestReturnedNoData", resourceCulture);
            }
        }
        
        public static string Error_FuelLevelAlgorithm_PreprocessingFailed {
            get {
                return ResourceManager.GetString("Error_FuelLevelAlgorithm_PreprocessingFailed", resourceCulture);
            }
        }
        
        public static string Error_FuelLevelAlgorithm_InvalidTankVolume {
            get {
                return ResourceManager.GetString("Error_FuelLevelAlgorithm_InvalidTankVolume", resourceCulture);
            }
        }
        
        public static string Error_FuelLevelAlgorithm_CannotFetchAlgorithmDescription {
            get {
                return ResourceManager.GetString("Error_FuelLevelAlgorithm_CannotFetchAlgorithmDescription", resourceCulture);
            }
        }
        
        public static string Error_FuelLevelAlgorithm_CannotBuildProcessingPlan {
            get {
                return ResourceManager.GetString("Error_FuelLevelAlgorithm_CannotBuildProcessingPlan", resourceCulture);
            }
        }
        
        public static string Error_FuelLevelAlgorithm_AlgorithmResultCombinationFailed {
            get {
                return ResourceManager.GetString("Error_FuelLevelAlgorithm_AlgorithmResultCombinationFailed", resourceCulture);
            }
        }
        
        public static string Error_FuelLevelAlgorithm_AlgorithmFailedToGiveResult {
            get {
                return ResourceManager.GetString("Error_FuelLevelAlgorithm_AlgorithmFailedToGiveResult", resourceCulture);
            }
        }
        
        public static string Error_FuelLevelAlgorithm_AlgorithmExecutionFailed {
            get {
                return ResourceManager.GetString("Error_FuelLevelAlgorithm_AlgorithmExecutionFailed", resourceCulture);
            }
        }
        
        public static string Error_AlgorithmCustomSettingsPresetImportInvalidFile {
            get {
                return ResourceManager.GetString("Error_AlgorithmCustomSettingsPresetImportInvalidFile", resourceCulture);
            }
        }
        
        public static string Error_AlgorithmCustomSettingsPresetImportException {
            get {
                return ResourceManager.GetString("Error_AlgorithmCustomSettingsPresetImportException", resourceCulture);
            }
        }
        
        public static string Error_AlgorithmCustomSettingsPresetImportCannotLoadConfiguration {
            get {
                return ResourceManager.GetString("Error_AlgorithmCustomSettingsPresetImportCannotLoadConfiguration", resourceCulture);
            }
        }
        
        public static string Error_AlgorithmCustomSettingsPresetExportCannotWriteFile {
            get {
                return ResourceManager.GetString("Error_AlgorithmCustomSettingsPresetExportCannotWriteFile", resourceCulture);
            }
        }
        
        public static string Error_AlgorithmCustomSettingsPresetExportCannotSerialize {
            get {
                return ResourceManager.GetString("Error_AlgorithmCustomSettingsPresetExportCannotSerialize", resourceCulture);
            }
        }
        
        public static string AlgorithmCustomSettingsPresetImportDialogFilter {
            get {
                return ResourceManager.GetString("AlgorithmCustomSettingsPresetImportDialogFilter", resourceCulture);
            }
        }
        
        public static string AlgorithmCustomSettingsPresetExportDialogFilter {
            get {
                return ResourceManager.GetString("AlgorithmCustomSettingsPresetExportDialogFilter", resourceCulture);
            }
        }
        
        public static string Error_Period1IsFutureRelativeToPeriod2 {
            get {
                return ResourceManager.GetString("Error_Period1IsFutureRelativeToPeriod2", resourceCulture);
            }
        }
        
    }
}
