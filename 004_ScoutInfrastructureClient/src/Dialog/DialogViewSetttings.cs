namespace Scout.Infrastructure.Client.Dialog
{
    /// <summary>
    /// Layout of the dialog window around an IDialogView; a view that is not an IDialogView gets
    /// these defaults.
    /// </summary>
    public class DialogViewSetttings
    {
        /// <summary>
        /// The line that separates the content from the buttons.
        /// </summary>
        public bool IsScoutLineVisible { get; set; } = true;

        public double ContentSidePadding { get; set; } = 10;

        public double ContentTopPadding { get; set; } = 10;

        public double ButtonsPadding { get; set; } = 10;

        public bool CanResize { get; set; } = true;
    }
}
