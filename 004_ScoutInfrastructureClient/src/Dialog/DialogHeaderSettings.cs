namespace Scout.Infrastructure.Client.Dialog
{
    public class DialogHeaderSettings
    {
        public DialogHeaderSettings(string title)
        {
            Title = title;
        }

        public string Title { get; set; }

        /// <summary>
        /// False refuses closing the window, so the dialog ends only through its own buttons.
        /// </summary>
        public bool CanClose { get; set; } = true;

        public DialogIcon Icon { get; set; }
    }
}
