namespace Scout.Infrastructure.Client
{
    public static class ScoutUIConstants
    {
        /// <summary>
        /// A tree item's name followed by its detail, e.g. a group and the count of its items:
        /// "Trucks (12)".
        /// </summary>
        public const string ItemSeparator = "{0} ({1})";
    }
}
