namespace Scout.Infrastructure.Client.Explorer.Launcher
{
    /// <summary>
    /// Launcher orders for the groups that modules place their buttons in; the modules pass
    /// single numbers (online data 0, tracks 1, geozones 3, drivers 4, settings 5), the reports
    /// module passes these.
    /// </summary>
    public static class LauncherGroup
    {
        public const int Debugging = 2;
        public const int Administrations = 6;
    }
}
