namespace Scout.Explorer.Modules.Units.TerminalInformation {
    /// <summary>
    /// Делегат, вызываемый при изменении профиля терминала
    /// </summary>
    public delegate void TerminalProfileChangedDelegate(object sender, TerminalProfileChangedDelegateArgs args);
}
