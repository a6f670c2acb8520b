namespace Scout.Explorer.Modules.Units.Properties {
    
    
    public partial class Resources {
        
        public static string FuelSpentRates_WorkPeriodLabel {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("FuelSpentRates_WorkPeriodLabel", resourceCulture);
            }
        }
        
        public static string FuelTankType_Additional_consumer_Name {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("FuelTankType_Additional_consumer_Name", resourceCulture);
            }
        }
        
        public static string FuelTankType_FuelerTankName {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("FuelTankType_FuelerTankName", resourceCulture);
            }
        }
        
        public static string FuelTankType_Main_tank_name {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("FuelTankType_Main_tank_name", resourceCulture);
            }
        }
        
        public static string FuelType_Diesel {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("FuelType_Diesel", resourceCulture);
            }
        }
        
        public static string FuelType_Gas {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("FuelType_Gas", resourceCulture);
            }
        }
        
        public static string FuelType_Petrol {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("FuelType_Petrol", resourceCulture);
            }
        }
        
        public static string GoSettings {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("GoSettings", resourceCulture);
            }
        }
        
        public static string Infobox_Driver {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("Infobox_Driver", resourceCulture);
            }
        }
        
        public static string Infobox_Fuel {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("Infobox_Fuel", resourceCulture);
            }
        }
        
        public static string Infobox_GoSettings {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("Infobox_GoSettings", resourceCulture);
            }
        }
        
        public static string Infobox_Location {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("Infobox_Location", resourceCulture);
            }
        }
        
        public static string Infobox_MessageDate {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("Infobox_MessageDate", resourceCulture);
            }
        }
        
        public static string Infobox_Motor {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("Infobox_Motor", resourceCulture);
            }
        }
        
        public static string Infobox_Object {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("Infobox_Object", resourceCulture);
            }
        }
        
        public static string Infobox_Speed {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("Infobox_Speed", resourceCulture);
            }
        }
        
        public static string Infobox_StateNumber {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("Infobox_StateNumber", resourceCulture);
            }
        }
        
        public static string Information_Title {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("Information_Title", resourceCulture);
            }
        }
        
        public static string LogicalSensorList_AddCommand {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("LogicalSensorList_AddCommand", resourceCulture);
            }
        }
        
        public static string LogicalSensorList_RemoveCommand {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("LogicalSensorList_RemoveCommand", resourceCulture);
            }
        }
        
        public static string LogicalSensorList_Title {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("LogicalSensorList_Title", resourceCulture);
            }
        }
        
        public static string LogicalSensorSelector_Title {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("LogicalSensorSelector_Title", resourceCulture);
            }
        }
        
        public static string LogicRules_AddButton_ToolTip {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("LogicRules_AddButton_ToolTip", resourceCulture);
            }
        }
        
        public static string LogicRules_AddRuleDialogTitle {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("LogicRules_AddRuleDialogTitle", resourceCulture);
            }
        }
        
        public static string LogicRules_CancelButtonText {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("LogicRules_CancelButtonText", resourceCulture);
            }
        }
        
        public static string LogicRules_CannotPasteDialog_MessageText {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("LogicRules_CannotPasteDialog_MessageText", resourceCulture);
            }
        }
        
        public static string LogicRules_CannotPasteDialog_Title {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("LogicRules_CannotPasteDialog_Title", resourceCulture);
            }
        }
        
        public static string LogicRules_DeleteButton_ToolTip {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("LogicRules_DeleteButton_ToolTip", resourceCulture);
            }
        }
        
        public static string LogicRules_DeleteItemButton_ToolTip {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("LogicRules_DeleteItemButton_ToolTip", resourceCulture);
            }
        }
        
        public static string LogicRules_DeleteManyRulesDialog_Text {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("LogicRules_DeleteManyRulesDialog_Text", resourceCulture);
            }
        }
        
        public static string LogicRules_DeleteManyRulesDialog_Title {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("LogicRules_DeleteManyRulesDialog_Title", resourceCulture);
            }
        }
        
        public static string LogicRules_DeleteSelectedButton_ToolTip {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("LogicRules_DeleteSelectedButton_ToolTip", resourceCulture);
            }
        }
        
        public static string LogicRules_EditButton_ToolTip {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("LogicRules_EditButton_ToolTip", resourceCulture);
            }
        }
        
        public static string LogicRules_EditRuleDialogTitle {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("LogicRules_EditRuleDialogTitle", resourceCulture);
            }
        }
        
        public static string LogicRules_GridView_NameHeader {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("LogicRules_GridView_NameHeader", resourceCulture);
            }
        }
        
        public static string LogicRules_IsLogicRuleDisabledCheckbox_ToolTip {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("LogicRules_IsLogicRuleDisabledCheckbox_ToolTip", resourceCulture);
            }
        }
        
        public static string LogicRules_IsLogicRuleEnabledCheckbox_ToolTip {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("LogicRules_IsLogicRuleEnabledCheckbox_ToolTip", resourceCulture);
            }
        }
        
        public static string LogicRules_LogicRuleDialog_DriverDisplayText {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("LogicRules_LogicRuleDialog_DriverDisplayText", resourceCulture);
            }
        }
        
        public static string LogicRules_LogicRuleDialog_DriverItemDisplayText {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("LogicRules_LogicRuleDialog_DriverItemDisplayText", resourceCulture);
            }
        }
        
        public static string LogicRules_LogicRuleDialog_LogicalSensorsDisplayText {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("LogicRules_LogicRuleDialog_LogicalSensorsDisplayText", resourceCulture);
            }
        }
        
        public static string LogicRules_LogicRuleDialog_NameText {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("LogicRules_LogicRuleDialog_NameText", resourceCulture);
            }
        }
        
        public static string LogicRules_LogicRuleDialog_UniversalSensorsDisplayText {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("LogicRules_LogicRuleDialog_UniversalSensorsDisplayText", resourceCulture);
            }
        }
        
        public static string LogicRules_LogicRuleDialog_ValueText_Off {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("LogicRules_LogicRuleDialog_ValueText_Off", resourceCulture);
            }
        }
        
        public static string LogicRules_LogicRuleDialog_ValueText_On {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("LogicRules_LogicRuleDialog_ValueText_On", resourceCulture);
            }
        }
        
        public static string LogicRules_SaveButtonText {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("LogicRules_SaveButtonText", resourceCulture);
            }
        }
        
        public static string LogicRules_Tab_Title {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("LogicRules_Tab_Title", resourceCulture);
            }
        }
        
        public static string LogicRules_Validation_EmptyNameErrorText {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("LogicRules_Validation_EmptyNameErrorText", resourceCulture);
            }
        }
        
        public static string LogicRules_ValueText_Driver_Any {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("LogicRules_ValueText_Driver_Any", resourceCulture);
            }
        }
        
        public static string LogicRules_ValueText_Driver_Correct {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("LogicRules_ValueText_Driver_Correct", resourceCulture);
            }
        }
        
        public static string LogicRules_ValueText_Driver_None {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("LogicRules_ValueText_Driver_None", resourceCulture);
            }
        }
        
        public static string LogicRules_ValueText_Driver_Unknown {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("LogicRules_ValueText_Driver_Unknown", resourceCulture);
            }
        }
        
        public static string MobileyeSensor_FCW {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("MobileyeSensor_FCW", resourceCulture);
            }
        }
        
        public static string MobileyeSensor_HMW {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("MobileyeSensor_HMW", resourceCulture);
            }
        }
        
        public static string MobileyeSensor_LDW {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("MobileyeSensor_LDW", resourceCulture);
            }
        }
        
        public static string MobileyeSensor_PCW {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("MobileyeSensor_PCW", resourceCulture);
            }
        }
        
        public static string MobileyeSensor_Tamper {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("MobileyeSensor_Tamper", resourceCulture);
            }
        }
        
        public static string MobileyeSensor_UFWC {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("MobileyeSensor_UFWC", resourceCulture);
            }
        }
        
        public static string Object_Title {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("Object_Title", resourceCulture);
            }
        }
        
        public static string PhysicalSensors_Title {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("PhysicalSensors_Title", resourceCulture);
            }
        }
        
        public static string Plugins_Tab_Title {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("Plugins_Tab_Title", resourceCulture);
            }
        }
        
        public static string PopupGroup_KMP {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("PopupGroup_KMP", resourceCulture);
            }
        }
        
        public static string SeatBeltLoadersSensor_Label {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("SeatBeltLoadersSensor_Label", resourceCulture);
            }
        }
        
        public static string SensorAccident_DefiningSensorGroupHeader {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("SensorAccident_DefiningSensorGroupHeader", resourceCulture);
            }
        }
        
        public static string SensorAccident_SensorLabel {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("SensorAccident_SensorLabel", resourceCulture);
            }
        }
        
        public static string SensorActiveWork_SensorNameLabel {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("SensorActiveWork_SensorNameLabel", resourceCulture);
            }
        }
        
        public static string SensorAdditionalFuel_SensorLabel {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("SensorAdditionalFuel_SensorLabel", resourceCulture);
            }
        }
        
        public static string SensorAlertButton_SensorLabel {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("SensorAlertButton_SensorLabel", resourceCulture);
            }
        }
        
        public static string SensorBarrelRotation_BackwardSensorLabel {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("SensorBarrelRotation_BackwardSensorLabel", resourceCulture);
            }
        }
        
        public static string SensorBarrelRotation_ForwardSensorLabel {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("SensorBarrelRotation_ForwardSensorLabel", resourceCulture);
            }
        }
        
        public static string SensorBarrelRotation_IsInvertedLabel {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("SensorBarrelRotation_IsInvertedLabel", resourceCulture);
            }
        }
        
        public static string SensorCleaningEquipment_DescriptionLabel {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("SensorCleaningEquipment_DescriptionLabel", resourceCulture);
            }
        }
        
        public static string SensorCleaningEquipment_EngineSpeedSensorLabel {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("SensorCleaningEquipment_EngineSpeedSensorLabel", resourceCulture);
            }
        }
        
        public static string SensorCleaningEquipment_TypeBrushText {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("SensorCleaningEquipment_TypeBrushText", resourceCulture);
            }
        }
        
        public static string SensorCleaningEquipment_TypeLabel {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("SensorCleaningEquipment_TypeLabel", resourceCulture);
            }
        }
        
        public static string SensorCleaningEquipment_TypeOtherText {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("SensorCleaningEquipment_TypeOtherText", resourceCulture);
            }
        }
        
        public static string SensorCleaningEquipment_TypePloungText {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("SensorCleaningEquipment_TypePloungText", resourceCulture);
            }
        }
        
        public static string SensorCleaningEquipment_TypePssText {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("SensorCleaningEquipment_TypePssText", resourceCulture);
            }
        }
        
        public static string SensorCleaningEquipment_TypeSaltBrineText {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("SensorCleaningEquipment_TypeSaltBrineText", resourceCulture);
            }
        }
        
        public static string SensorCleaningEquipment_TypeSaltText {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("SensorCleaningEquipment_TypeSaltText", resourceCulture);
            }
        }
        
        public static string SensorCleaningEquipment_TypeVacuumCleanerText {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("SensorCleaningEquipment_TypeVacuumCleanerText", resourceCulture);
            }
        }
        
        public static string SensorDrivingSafety_AccelerationsBrakingsSensorLabel {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("SensorDrivingSafety_AccelerationsBrakingsSensorLabel", resourceCulture);
            }
        }
        
        public static string SensorDrivingSafety_AccelToSideSensorLabel {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("SensorDrivingSafety_AccelToSideSensorLabel", resourceCulture);
            }
        }
        
        public static string SensorDrivingSafety_DippedBeamsSensorLabel {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("SensorDrivingSafety_DippedBeamsSensorLabel", resourceCulture);
            }
        }
        
        public static string SensorDrivingSafety_MainBeamsSensorLabel {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("SensorDrivingSafety_MainBeamsSensorLabel", resourceCulture);
            }
        }
        
        public static string SensorDrivingSafety_SeatBeltSensorLabel {
            [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return ResourceManager.GetString("SensorDrivingSafety_SeatBeltSensorLabel", resourceCulture);
            }
        }
    }
}
