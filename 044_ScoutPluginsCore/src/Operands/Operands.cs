namespace Scout.Plugins.Core.Operands
{
    /// <summary>
    /// Column ids of the online grid's default columns. A column id is the binding path on the
    /// grid row, so each value is the path of the row property holding that value; an id whose
    /// value the row does not hold is its own name, and its column shows empty cells.
    /// </summary>
    public static class Operands
    {
        public const string NumberWithNetworkPrefix = "NumberWithNetworkPrefix";
        public const string LastInfo = "LastInfo";
        public const string LastMsg = "LastMessageTime";
        public const string LastStop = "LastStop";
        public const string LastRoutePlan = "LastRoutePlan";
        public const string NextRoutePlan = "NextRoutePlan";
        public const string LastRoutePlanState = "LastRoutePlanState";
        public const string LastRoutePlanFailCause = "LastRoutePlanFailCause";
        public const string LastClosedRoutePlan = "LastClosedRoutePlan";
        public const string Drivers = "DriverObject.DisplayText";
        public const string Codrivers = "Codrivers";
        public const string MessagesConsumedOfflinePacketsCount = "MessagesConsumedOfflinePacketsCount";
        public const string SIMPhoneNumber = "SimNumber";
        public const string LastVoltage = "LastVoltage";
        public const string LastRSSI = "LastRSSI";
        public const string MobileEquipmentSignalStrength = "MobileEquipmentSignalStrength";
        public const string CustomerDeviceNumber = "CustomerDeviceNumber";
    }
}
