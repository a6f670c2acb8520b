namespace Scout.Explorer.Modules.Units.Properties {
    public partial class Resources {
        
        public static string SensorEmergencyLighting_SensorLabel {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("60984", resourceCulture);
            }
        }
        
        public static string SensorEngineSpeed_CriticalSpeedLabel {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("61058", resourceCulture);
            }
        }
        
        public static string SensorEngineSpeed_SensorLabel {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("61134", resourceCulture);
            }
        }

        public static string SensorFillingModuleOpening_SensorLabel {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("61196", resourceCulture);
            }
        }

        public static string SensorFuelCounting_CalibrationCommand {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("61276", resourceCulture);
            }
        }
        
        public static string SensorFuelCounting_CountingSensorLabel {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("61354", resourceCulture);
            }
        }
        
        public static string SensorFuelCounting_ImpulsesByLiterLabel {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("61434", resourceCulture);
            }
        }
        
        public static string SensorFuelCounting_IncorrectValues {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("61516", resourceCulture);
            }
        }
        
        public static string SensorFuelCounting_IntervalDescriptionText {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("61588", resourceCulture);
            }
        }
        
        public static string SensorFuelCounting_IntervalGroupHeader {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("61676", resourceCulture);
            }
        }
        
        public static string SensorFuelCounting_InvervalMaxValueLabel {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("61756", resourceCulture);
            }
        }
        
        public static string SensorFuelCounting_InvervalMinValueLabel {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("61840", resourceCulture);
            }
        }
        
        public static string SensorFuelerDut_DutSensorLabel {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("61924", resourceCulture);
            }
        }
        
        public static string SensorFuelerDut_RFIDSensorLabel {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("61988", resourceCulture);
            }
        }
        
        public static string SensorFuelerDut_SectionSensorLabel {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("62054", resourceCulture);
            }
        }
        
        public static string SensorFuelerId_DefiningSensorGroupHeader {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("62126", resourceCulture);
            }
        }
        
        public static string SensorFuelerId_SensorLabel {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("62210", resourceCulture);
            }
        }
        
        public static string SensorFuelerSect_DefaultSectionName {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("62266", resourceCulture);
            }
        }
        
        public static string SensorFuelerSect_SectionNameLabel {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("62340", resourceCulture);
            }
        }
        
        public static string SensorFuelerSect_SensorListLabel {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("62410", resourceCulture);
            }
        }
        
        public static string SensorFuelerSect_SensorsTableNameLabel {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("62478", resourceCulture);
            }
        }
        
        public static string SensorFuelerSot_FuelerSensorLabel {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("62558", resourceCulture);
            }
        }
        
        public static string SensorFuelerSot_IdentificationTimeoutLabel {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("62628", resourceCulture);
            }
        }
        
        public static string SensorFuelerSot_IdentificationTimeoutTooltip {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("62716", resourceCulture);
            }
        }
        
        public static string SensorFuelerSot_MaxDefuelingLLabel {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("62808", resourceCulture);
            }
        }
        
        public static string SensorFuelerSot_MinManagedDefuelingLLabel {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("62880", resourceCulture);
            }
        }

        public static string SensorFuelerSot_MinUnmanagedDefuelingLLabel {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("62966", resourceCulture);
            }
        }

        public static string SensorFuelerSot_RFIDSensorLabel {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("63056", resourceCulture);
            }
        }
        
        public static string SensorFuelerSot_SectionSensorLabel {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("63122", resourceCulture);
            }
        }
        
        public static string SensorFuelerSot_SessionTimeoutLabel {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("63194", resourceCulture);
            }
        }
        
        public static string SensorFuelerSot_SessionTimeoutTooltip {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("63268", resourceCulture);
            }
        }
        
        public static string SensorFuelerSot_SotSensorLabel {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("63346", resourceCulture);
            }
        }
        
        public static string SensorFuelerSot_UseTimeOutLabel {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("63410", resourceCulture);
            }
        }
        
        public static string SensorFuelFlow_CalibrationCommand {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("63476", resourceCulture);
            }
        }
        
        public static string SensorFuelFlow_ImpulsesByLiter {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("63546", resourceCulture);
            }
        }
        
        public static string SensorFuelFlow_ItemName {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("63610", resourceCulture);
            }
        }
        
        public static string SensorFuelFlow_ItemsGroupHeader {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("63660", resourceCulture);
            }
        }
        
        public static string SensorFuelFlow_MeasureKgL {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("63726", resourceCulture);
            }
        }
        
        public static string SensorFuelFlow_ReturnFlowLabel {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("63780", resourceCulture);
            }
        }
        
        public static string SensorFuelFlow_UseFuelDensityLabel {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("63844", resourceCulture);
            }
        }
        
        public static string SensorFuelLevel_AlgorithmExpertModeSettingsShowCommand {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("63916", resourceCulture);
            }
        }
        
        public static string SensorFuelLevel_AlgorithmSettingsGroupHeader {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("64028", resourceCulture);
            }
        }
        
        public static string SensorFuelLevel_AlgorithmSettingsLoadCommand {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("64120", resourceCulture);
            }
        }
        
        public static string SensorFuelLevel_AlgorithmSettingsSaveCommand {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("64212", resourceCulture);
            }
        }
        
        public static string SensorFuelLevel_AlgorithmSettingsShowCommand {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("64304", resourceCulture);
            }
        }
        
        public static string SensorFuelLevel_AlgorithmSettingsTitle {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("64396", resourceCulture);
            }
        }
        
        public static string SensorFuelLevel_AllowingSensorGroupHeader {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("64476", resourceCulture);
            }
        }
        
        public static string SensorFuelLevel_AllowingSensorLabel {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("64562", resourceCulture);
            }
        }
        
        public static string SensorFuelLevel_AllowingSensorTransitionIntervalLabel {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("64636", resourceCulture);
            }
        }
        
        public static string SensorFuelLevel_AllowingSensorTransitionIntervalLabel_Seconds {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("64746", resourceCulture);
            }
        }
        
        public static string SensorFuelLevel_CalibrationCommand {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("64872", resourceCulture);
            }
        }
        
        public static string SensorFuelLevel_ItemName {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("64944", resourceCulture);
            }
        }
        
        public static string SensorFuelLevel_ItemsGroupHeader {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("64996", resourceCulture);
            }
        }
        
        public static string SensorFuelLevel_UseAlgorithmExpertMode {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("65064", resourceCulture);
            }
        }
        
        public static string SensorFuelLevel_UsePowerSensorLabel {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("65144", resourceCulture);
            }
        }
        
        public static string SensorIgnition_DefiningSensorGroupHeader {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("65218", resourceCulture);
            }
        }
        
        public static string SensorIgnition_SensorLabel {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("65302", resourceCulture);
            }
        }
        
        public static string SensorLadder_SensorLabel {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("65358", resourceCulture);
            }
        }
        
        public static string SensorMotor_EnableFilterForIdleWork {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("65410", resourceCulture);
            }
        }
        
        public static string SensorMotor_EngineSensorGroupHeader {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("65484", resourceCulture);
            }
        }
        
        public static string SensorMotor_EngineSensorLabel {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("65558", resourceCulture);
            }
        }
        
        public static string SensorMotor_EngineSensorMinValueLabel {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("65620", resourceCulture);
            }
        }
        
        public static string SensorMotor_MinChangeApplyTimeLabel {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("65698", resourceCulture);
            }
        }
        
        public static string SensorMotor_UseMinChangeApplyTimeLabel {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("65772", resourceCulture);
            }
        }
        
        public static string SensorMotor_WorkloadingSensorGroupHeader {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("65852", resourceCulture);
            }
        }
        
        public static string SensorMotor_WorkloadingSensorLabel {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("65936", resourceCulture);
            }
        }
        
        public static string SensorMotor_WorkloadingSensorMinValueLabel {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("66008", resourceCulture);
            }
        }
        
        public static string SensorOpenCover_SensorLabel {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("66096", resourceCulture);
            }
        }
        
        public static string SensorPassenger_DescriptionLabel {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("66154", resourceCulture);
            }
        }
        
        public static string SensorPassenger_SensorLabel {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("66222", resourceCulture);
            }
        }
        
        public static string SensorPassenger_TypeAllText {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("66280", resourceCulture);
            }
        }
        
        public static string SensorPassenger_TypeInputText {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("66338", resourceCulture);
            }
        }
        
        public static string SensorPassenger_TypeLabel {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("66400", resourceCulture);
            }
        }
        
        public static string SensorPassenger_TypeOutputText {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("66454", resourceCulture);
            }
        }
        
        public static string Sensors_DeleteLogicalSensorQuestion {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("66518", resourceCulture);
            }
        }
        
        public static string Sensors_DeleteLogicalSensorQuestionComment {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("66592", resourceCulture);
            }
        }

        public static string SensorSectViewModel_IncorrectSensor {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("66680", resourceCulture);
            }
        }

        public static string SensorSwitchingComPump_SensorLabel {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("66754", resourceCulture);
            }
        }
        
        public static string SensorTankChamberTrailer_SensorLabel {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("66826", resourceCulture);
            }
        }

        public static string SensorTankChamberTza_SensorLabel {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("66902", resourceCulture);
            }
        }

        public static string SensorTemperature_SensorLabel {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("66970", resourceCulture);
            }
        }
        
        public static string SensorTruck_SensorLabel {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("67032", resourceCulture);
            }
        }

        public static string StatisticsError_BadRequest {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("67082", resourceCulture);
            }
        }
    }
}
