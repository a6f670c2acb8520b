namespace Scout.Explorer.Modules.Units.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public partial class Resources {
        
        public static string FuelLevelAlgorithm_LoadSettings {
            get {
                return ResourceManager.GetString("FuelLevelAlgorithm_LoadSettings", resourceCulture);
            }
        }
        
        public static string FuelLevelAlgorithm_LowerGridParametersGroupHeader {
            get {
                return ResourceManager.GetString("FuelLevelAlgorithm_LowerGridParametersGroupHeader", resourceCulture);
            }
        }
        
        public static string FuelLevelAlgorithm_MinDefuelingVolumePercentsOfTankVolume {
            get {
                return ResourceManager.GetString("FuelLevelAlgorithm_MinDefuelingVolumePercentsOfTankVolume", resourceCulture);
            }
        }
        
        public static string FuelLevelAlgorithm_MinDefuelingVolumePercentsOfTankVolume_Tag {
            get {
                return ResourceManager.GetString("FuelLevelAlgorithm_MinDefuelingVolumePercentsOfTankVolume_Tag", resourceCulture);
            }
        }
        
        public static string FuelLevelAlgorithm_MinDurationBetweenEventsMinutes {
            get {
                return ResourceManager.GetString("FuelLevelAlgorithm_MinDurationBetweenEventsMinutes", resourceCulture);
            }
        }
        
        public static string FuelLevelAlgorithm_MinDurationBetweenEventsMinutes_Tag {
            get {
                return ResourceManager.GetString("FuelLevelAlgorithm_MinDurationBetweenEventsMinutes_Tag", resourceCulture);
            }
        }
        
        public static string FuelLevelAlgorithm_MinEventDurationMinutes {
            get {
                return ResourceManager.GetString("FuelLevelAlgorithm_MinEventDurationMinutes", resourceCulture);
            }
        }
        
        public static string FuelLevelAlgorithm_MinEventDurationMinutes_Tag {
            get {
                return ResourceManager.GetString("FuelLevelAlgorithm_MinEventDurationMinutes_Tag", resourceCulture);
            }
        }
        
        public static string FuelLevelAlgorithm_MinFuelingVolumePercentsOfTankVolume {
            get {
                return ResourceManager.GetString("FuelLevelAlgorithm_MinFuelingVolumePercentsOfTankVolume", resourceCulture);
            }
        }
        
        public static string FuelLevelAlgorithm_MinFuelingVolumePercentsOfTankVolume_Tag {
            get {
                return ResourceManager.GetString("FuelLevelAlgorithm_MinFuelingVolumePercentsOfTankVolume_Tag", resourceCulture);
            }
        }
        
        public static string FuelLevelAlgorithm_MinParkingDurationSeconds {
            get {
                return ResourceManager.GetString("FuelLevelAlgorithm_MinParkingDurationSeconds", resourceCulture);
            }
        }
        
        public static string FuelLevelAlgorithm_MinParkingDurationSeconds_Tag {
            get {
                return ResourceManager.GetString("FuelLevelAlgorithm_MinParkingDurationSeconds_Tag", resourceCulture);
            }
        }
        
        public static string FuelLevelAlgorithm_Parameter1 {
            get {
                return ResourceManager.GetString("FuelLevelAlgorithm_Parameter1", resourceCulture);
            }
        }
        
        public static string FuelLevelAlgorithm_Parameter2 {
            get {
                return ResourceManager.GetString("FuelLevelAlgorithm_Parameter2", resourceCulture);
            }
        }
        
        public static string FuelLevelAlgorithm_Parameter4 {
            get {
                return ResourceManager.GetString("FuelLevelAlgorithm_Parameter4", resourceCulture);
            }
        }
        
        public static string FuelLevelAlgorithm_Parameter5 {
            get {
                return ResourceManager.GetString("FuelLevelAlgorithm_Parameter5", resourceCulture);
            }
        }
        
        public static string FuelLevelAlgorithm_ParameterAKR {
            get {
                return ResourceManager.GetString("FuelLevelAlgorithm_ParameterAKR", resourceCulture);
            }
        }
        
        public static string FuelLevelAlgorithm_ParameterAMF {
            get {
                return ResourceManager.GetString("FuelLevelAlgorithm_ParameterAMF", resourceCulture);
            }
        }
        
        public static string FuelLevelAlgorithm_ParameterByEventBegin {
            get {
                return ResourceManager.GetString("FuelLevelAlgorithm_ParameterByEventBegin", resourceCulture);
            }
        }
        
        public static string FuelLevelAlgorithm_ParameterByEventEnd {
            get {
                return ResourceManager.GetString("FuelLevelAlgorithm_ParameterByEventEnd", resourceCulture);
            }
        }
        
        public static string FuelLevelAlgorithm_ParameterDetermineWayOfFilling {
            get {
                return ResourceManager.GetString("FuelLevelAlgorithm_ParameterDetermineWayOfFilling", resourceCulture);
            }
        }
        
        public static string FuelLevelAlgorithm_ParameterEndPeriodOfElaboration {
            get {
                return ResourceManager.GetString("FuelLevelAlgorithm_ParameterEndPeriodOfElaboration", resourceCulture);
            }
        }
        
        public static string FuelLevelAlgorithm_ParameterFillingDateDeterminationMethod {
            get {
                return ResourceManager.GetString("FuelLevelAlgorithm_ParameterFillingDateDeterminationMethod", resourceCulture);
            }
        }
        
        public static string FuelLevelAlgorithm_ParameterHeightRatio {
            get {
                return ResourceManager.GetString("FuelLevelAlgorithm_ParameterHeightRatio", resourceCulture);
            }
        }
        
        public static string FuelLevelAlgorithm_ParameterIgnoreDrainDuringMoving {
            get {
                return ResourceManager.GetString("FuelLevelAlgorithm_ParameterIgnoreDrainDuringMoving", resourceCulture);
            }
        }
        
        public static string FuelLevelAlgorithm_ParameterIgnoreFillingDuringMoving {
            get {
                return ResourceManager.GetString("FuelLevelAlgorithm_ParameterIgnoreFillingDuringMoving", resourceCulture);
            }
        }
        
        public static string FuelLevelAlgorithm_ParameterIntervalPerediscr {
            get {
                return ResourceManager.GetString("FuelLevelAlgorithm_ParameterIntervalPerediscr", resourceCulture);
            }
        }
        
        public static string FuelLevelAlgorithm_ParameterIntPerediscrit {
            get {
                return ResourceManager.GetString("FuelLevelAlgorithm_ParameterIntPerediscrit", resourceCulture);
            }
        }
        
        public static string FuelLevelAlgorithm_ParameterLevel1 {
            get {
                return ResourceManager.GetString("FuelLevelAlgorithm_ParameterLevel1", resourceCulture);
            }
        }
        
        public static string FuelLevelAlgorithm_ParameterLevel2 {
            get {
                return ResourceManager.GetString("FuelLevelAlgorithm_ParameterLevel2", resourceCulture);
            }
        }
        
        public static string FuelLevelAlgorithm_ParameterLevel3 {
            get {
                return ResourceManager.GetString("FuelLevelAlgorithm_ParameterLevel3", resourceCulture);
            }
        }
        
        public static string FuelLevelAlgorithm_ParameterLevelAvgRelLongTrace {
            get {
                return ResourceManager.GetString("FuelLevelAlgorithm_ParameterLevelAvgRelLongTrace", resourceCulture);
            }
        }
        
        public static string FuelLevelAlgorithm_ParameterLevelOfOZK {
            get {
                return ResourceManager.GetString("FuelLevelAlgorithm_ParameterLevelOfOZK", resourceCulture);
            }
        }
        
        public static string FuelLevelAlgorithm_ParameterLiminalSpeed {
            get {
                return ResourceManager.GetString("FuelLevelAlgorithm_ParameterLiminalSpeed", resourceCulture);
            }
        }
        
        public static string FuelLevelAlgorithm_ParameterLongRatio {
            get {
                return ResourceManager.GetString("FuelLevelAlgorithm_ParameterLongRatio", resourceCulture);
            }
        }
        
        public static string FuelLevelAlgorithm_ParameterMaxValOzk {
            get {
                return ResourceManager.GetString("FuelLevelAlgorithm_ParameterMaxValOzk", resourceCulture);
            }
        }
        
        public static string FuelLevelAlgorithm_ParameterMaxValOZK2 {
            get {
                return ResourceManager.GetString("FuelLevelAlgorithm_ParameterMaxValOZK2", resourceCulture);
            }
        }
        
        public static string FuelLevelAlgorithm_ParameterMedFiltrAppert {
            get {
                return ResourceManager.GetString("FuelLevelAlgorithm_ParameterMedFiltrAppert", resourceCulture);
            }
        }
        
        public static string FuelLevelAlgorithm_ParameterMinDrainByFullTank {
            get {
                return ResourceManager.GetString("FuelLevelAlgorithm_ParameterMinDrainByFullTank", resourceCulture);
            }
        }
        
        public static string FuelLevelAlgorithm_ParameterMinDrainInProc {
            get {
                return ResourceManager.GetString("FuelLevelAlgorithm_ParameterMinDrainInProc", resourceCulture);
            }
        }
        
        public static string FuelLevelAlgorithm_ParameterMinFillingByFullTank {
            get {
                return ResourceManager.GetString("FuelLevelAlgorithm_ParameterMinFillingByFullTank", resourceCulture);
            }
        }
        
        public static string FuelLevelAlgorithm_ParameterMinFillingInProc {
            get {
                return ResourceManager.GetString("FuelLevelAlgorithm_ParameterMinFillingInProc", resourceCulture);
            }
        }
        
        public static string FuelLevelAlgorithm_ParameterMinTimeParkOnFillingOrDrain {
            get {
                return ResourceManager.GetString("FuelLevelAlgorithm_ParameterMinTimeParkOnFillingOrDrain", resourceCulture);
            }
        }
        
        public static string FuelLevelAlgorithm_ParameterMinTimeParkOnFillOrDrainInSec {
            get {
                return ResourceManager.GetString("FuelLevelAlgorithm_ParameterMinTimeParkOnFillOrDrainInSec", resourceCulture);
            }
        }
        
        public static string FuelLevelAlgorithm_ParameterMinValOZK {
            get {
                return ResourceManager.GetString("FuelLevelAlgorithm_ParameterMinValOZK", resourceCulture);
            }
        }
        
        public static string FuelLevelAlgorithm_ParameterMinValueOZK03 {
            get {
                return ResourceManager.GetString("FuelLevelAlgorithm_ParameterMinValueOZK03", resourceCulture);
            }
        }
        
        public static string FuelLevelAlgorithm_ParameterOnInitialGraf {
            get {
                return ResourceManager.GetString("FuelLevelAlgorithm_ParameterOnInitialGraf", resourceCulture);
            }
        }
        
        public static string FuelLevelAlgorithm_ParameterOnSmoothGraf {
            get {
                return ResourceManager.GetString("FuelLevelAlgorithm_ParameterOnSmoothGraf", resourceCulture);
            }
        }
        
        public static string FuelLevelAlgorithm_ParameterPeriodElaborationStart {
            get {
                return ResourceManager.GetString("FuelLevelAlgorithm_ParameterPeriodElaborationStart", resourceCulture);
            }
        }
        
        public static string FuelLevelAlgorithm_ParameterPeriodOfCentr {
            get {
                return ResourceManager.GetString("FuelLevelAlgorithm_ParameterPeriodOfCentr", resourceCulture);
            }
        }
        
        public static string FuelLevelAlgorithm_ParameterPeriodOfCentr1 {
            get {
                return ResourceManager.GetString("FuelLevelAlgorithm_ParameterPeriodOfCentr1", resourceCulture);
            }
        }
        
        public static string FuelLevelAlgorithm_ParametersGroupHeader {
            get {
                return ResourceManager.GetString("FuelLevelAlgorithm_ParametersGroupHeader", resourceCulture);
            }
        }
        
        public static string FuelLevelAlgorithm_ParameterSquareOZK {
            get {
                return ResourceManager.GetString("FuelLevelAlgorithm_ParameterSquareOZK", resourceCulture);
            }
        }
        
        public static string FuelLevelAlgorithm_ParameterTransientProcessAperture {
            get {
                return ResourceManager.GetString("FuelLevelAlgorithm_ParameterTransientProcessAperture", resourceCulture);
            }
        }
        
        public static string FuelLevelAlgorithm_ParameterValueAppertureFiniteSub {
            get {
                return ResourceManager.GetString("FuelLevelAlgorithm_ParameterValueAppertureFiniteSub", resourceCulture);
            }
        }
        
        public static string FuelLevelAlgorithm_ParameterWayDetermineVolume {
            get {
                return ResourceManager.GetString("FuelLevelAlgorithm_ParameterWayDetermineVolume", resourceCulture);
            }
        }
        
        public static string FuelLevelAlgorithm_ParameterWithAdditionalAvg {
            get {
                return ResourceManager.GetString("FuelLevelAlgorithm_ParameterWithAdditionalAvg", resourceCulture);
            }
        }
        
        public static string FuelLevelAlgorithm_ResamplingIntervalSeconds {
            get {
                return ResourceManager.GetString("FuelLevelAlgorithm_ResamplingIntervalSeconds", resourceCulture);
            }
        }
        
        public static string FuelLevelAlgorithm_ResamplingIntervalSeconds_Tag {
            get {
                return ResourceManager.GetString("FuelLevelAlgorithm_ResamplingIntervalSeconds_Tag", resourceCulture);
            }
        }
        
        public static string FuelLevelAlgorithm_SaveSettings {
            get {
                return ResourceManager.GetString("FuelLevelAlgorithm_SaveSettings", resourceCulture);
            }
        }
        
        public static string FuelLevelAlgorithm_SettingsLoadError {
            get {
                return ResourceManager.GetString("FuelLevelAlgorithm_SettingsLoadError", resourceCulture);
            }
        }
        
        public static string FuelLevelAlgorithm_SettingsSaveError {
            get {
                return ResourceManager.GetString("FuelLevelAlgorithm_SettingsSaveError", resourceCulture);
            }
        }
        
        public static string FuelLevelAlgorithm_SmoothingAccuracyPercentage {
            get {
                return ResourceManager.GetString("FuelLevelAlgorithm_SmoothingAccuracyPercentage", resourceCulture);
            }
        }
        
        public static string FuelLevelAlgorithm_SmoothingAccuracyPercentage_Tag {
            get {
                return ResourceManager.GetString("FuelLevelAlgorithm_SmoothingAccuracyPercentage_Tag", resourceCulture);
            }
        }
        
        public static string FuelLevelSensor_Fuel_type {
            get {
                return ResourceManager.GetString("FuelLevelSensor_Fuel_type", resourceCulture);
            }
        }
        
        public static string FuelLevelSensor_Tank_type {
            get {
                return ResourceManager.GetString("FuelLevelSensor_Tank_type", resourceCulture);
            }
        }
        
        public static string FuelLevelSensorView_AccelerationSensorHeader {
            get {
                return ResourceManager.GetString("FuelLevelSensorView_AccelerationSensorHeader", resourceCulture);
            }
        }
        
        public static string FuelLevelSensorView_IdleConsuptionRatePerHourCaption {
            get {
                return ResourceManager.GetString("FuelLevelSensorView_IdleConsuptionRatePerHourCaption", resourceCulture);
            }
        }
        
        public static string FuelLevelSensorView_LoadedMovementConsuptionRatePerHourCaption {
            get {
                return ResourceManager.GetString("FuelLevelSensorView_LoadedMovementConsuptionRatePerHourCaption", resourceCulture);
            }
        }
        
        public static string FuelLevelSensorView_MovementConsuptionRatePerHourCaption {
            get {
                return ResourceManager.GetString("FuelLevelSensorView_MovementConsuptionRatePerHourCaption", resourceCulture);
            }
        }
        
        public static string FuelLevelSensorView_SummerCaption {
            get {
                return ResourceManager.GetString("FuelLevelSensorView_SummerCaption", resourceCulture);
            }
        }
        
        public static string FuelLevelSensorView_WinterCaption {
            get {
                return ResourceManager.GetString("FuelLevelSensorView_WinterCaption", resourceCulture);
            }
        }
        
        public static string FuelLevelSensorViewModel_SelectTankType_Title {
            get {
                return ResourceManager.GetString("FuelLevelSensorViewModel_SelectTankType_Title", resourceCulture);
            }
        }
        
        public static string FuelSpentRates_AdditionalPeriodLabel {
            get {
                return ResourceManager.GetString("FuelSpentRates_AdditionalPeriodLabel", resourceCulture);
            }
        }
        
        public static string FuelSpentRates_CurrentSeasonLabel {
            get {
                return ResourceManager.GetString("FuelSpentRates_CurrentSeasonLabel", resourceCulture);
            }
        }
        
        public static string FuelSpentRates_IdlePeriodLabel {
            get {
                return ResourceManager.GetString("FuelSpentRates_IdlePeriodLabel", resourceCulture);
            }
        }
        
        public static string FuelSpentRates_MovePeriodLabel {
            get {
                return ResourceManager.GetString("FuelSpentRates_MovePeriodLabel", resourceCulture);
            }
        }
        
        public static string FuelSpentRates_SummerSeasonLabel {
            get {
                return ResourceManager.GetString("FuelSpentRates_SummerSeasonLabel", resourceCulture);
            }
        }
        
        public static string FuelSpentRates_Title {
            get {
                return ResourceManager.GetString("FuelSpentRates_Title", resourceCulture);
            }
        }
        
        public static string FuelSpentRates_WinterSeasonLabel {
            get {
                return ResourceManager.GetString("FuelSpentRates_WinterSeasonLabel", resourceCulture);
            }
        }
    }
}
