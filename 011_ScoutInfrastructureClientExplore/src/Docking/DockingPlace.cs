namespace Scout.Infrastructure.Client.Explorer.Docking
{
    /// <summary>
    /// Перечисление вариантов мест док-панелей
    /// </summary>
    public enum DockingPlace
    {
        Document,
        FloatingWindow,
        Left, 
        Top, 
        Right, 
        Bottom,
        /// <summary>
        /// Right side, above the user panel.
        /// </summary>
        PreRight,//правее, над пользовательской панелью
        /// <summary>
        /// Floating window whose position follows the main window; the main host does not accept
        /// this value.
        /// </summary>
        FloatingWindowWithPositionBinding,//летающее окно со связью координат с главным

        // The names the Studio's docking host and the modules dock with.
        Center = Document,
        Floating = FloatingWindow,
        BehindRight = PreRight,
        FloatingCenter = FloatingWindowWithPositionBinding,
    }
}
