namespace Scout.Explorer.Modules.OnlineData.Models.GridProfilesSettings
{
    /// <summary>
    /// Ids of the grid's unit columns, which the column editor names by default. The values are
    /// the column ids the grid profiles store (the earlier column editor's "$" ids), so they must
    /// stay fixed.
    /// </summary>
    public class MapInfoSettingsViewModel
    {
        public const string StatusColumnIdKey = "$Status";
        public const string MessageTimeColumnIdKey = "$MessageTime";
        public const string NavigationTimeColumnIdKey = "$NavigationTime";
        public const string ColumnIdMapInfoNameKey = "$Name";
        public const string StateNumberColumnIdKey = "$StateId";
        public const string SpeedColumnsIdKey = "$Speed";
        public const string TrackingStateColumnIdKey = "$Tracking";
        public const string PowerSensorColumnIdKey = "$PowerSensor";
        public const string UnitPowerSensorColumnIdKey = "$UnitPowerSensor";
        public const string GpsSatellitesColumnIdKey = "$Satellites";
        public const string DescriptionColumnIdKey = "$Description";
        public const string AddressColumnIdKey = "$Address";
        public const string DriverColumnIdKey = "$Driver";
        public const string HintedEquipmentColumnIdKey = "$HingedEquipment";
        public const string TerminalSerialIdColumnIdKey = "$TerminalSerialId";
        public const string TerminalProtocolTypeColumnIdKey = "$TerminalProtocolType";
        public const string TerminalSimNumberColumnIdKey = "$TerminalSimPhoneNumber";
    }
}
