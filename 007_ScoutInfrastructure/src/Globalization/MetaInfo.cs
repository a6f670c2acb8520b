namespace Scout.Infrastructure.Globalization
{
    /// <summary>
    /// Column ids of the online grid's dispatcher and diagnostics profiles. A column id is the
    /// binding path on the grid row, so each value is the path of the row property holding that
    /// value; an id whose value the row does not hold is its own name, and its column shows
    /// empty cells.
    /// </summary>
    public static class MetaInfo
    {
        public const string COLUMN_TIME = "LastMessageTime";
        public const string COLUMN_EDIT = "COLUMN_EDIT";
        public const string COLUMN_STASEL = "COLUMN_STASEL";
        public const string COLUMN_DESC = "Description";
        public const string COLUMN_LICNO = "COLUMN_LICNO";
        public const string COLUMN_REGNO = "Registration";
        public const string COLUMN_PLATE = "StateNumber";
        public const string COLUMN_IGNITION = "COLUMN_IGNITION";
        public const string COLUMN_ACCOUNT = "COLUMN_ACCOUNT";
        public const string COLUMN_COLOR = "Color";
        public const string COLUMN_TECH = "COLUMN_TECH";
        public const string COLUMN_POS = "UnitOnlineData.Address";
        public const string COLUMN_POS_AGE = "COLUMN_POS_AGE";
        public const string COLUMN_CEMETERY_DISTANCE = "COLUMN_CEMETERY_DISTANCE";
    }
}
