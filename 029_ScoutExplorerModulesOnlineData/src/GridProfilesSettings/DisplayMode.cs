namespace Scout.Explorer.Modules.OnlineData.GridProfilesSettings
{
    /// <summary>
    /// The display mode of header-/cell-presenter.
    /// </summary>
    public enum DisplayMode
    {
        /// <summary>
        /// These numeric values are persisted as ints, so they must stay fixed.
        /// </summary>
        Text = 0,

        Icon = 1,

        TextAndIcon = 2,

        Disabled = 3
    }
}
