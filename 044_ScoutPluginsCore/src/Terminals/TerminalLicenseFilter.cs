namespace Scout.Plugins.Core.Terminals
{
    /// <summary>
    /// The values are implicit, 0 to 3, with All as the default.
    /// </summary>
    public enum TerminalLicenseFilter: byte
    {
        All,
        Licensed,
        NotLicensed,
        Binding
    }
}
