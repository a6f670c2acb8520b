namespace Scout.Explorer.Modules.Units
{
    /// <summary>
    /// Names of the properties whose change notifications the unit groups page listens to.
    /// </summary>
    internal static class UIPropertyNames
    {
        public const string NEWGROUPNAME = "NewGroupName";

        // UnitSettingsViewModel raises these property names.
        public const string UNITSETTINGS_TERMINALPROFILECHANGED = "TerminalProfile";
        public const string UNITSETTINGS_UNITPROFILECHANGED = "UnitProfile";
        public const string UNITSETTINGS_DISPLAYNAMECHANGED = "IsUnitChanged";

        // Nothing in UnitSettingsViewModel raises a group change under its own name.
        public const string UNITSETTINGS_UNITGROUPCHANGED = "UnitGroupChanged";
    }
}
