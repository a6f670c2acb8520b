namespace Scout.Infrastructure.Client.Dialog
{
    /// <summary>
    /// What the open-file dialog offers and how large a chosen file may be.
    /// </summary>
    public class LoadFileSettings
    {
        public static LoadFileSettings Image => new LoadFileSettings
        {
            Filter = "Images (*.png;*.jpg;*.jpeg;*.bmp;*.gif)|*.png;*.jpg;*.jpeg;*.bmp;*.gif",
            MaxFileSize = 100 * 1024,
            TooHugeFileMessage = Properties.Russian.LoadFileSettings_ImageIsMoreThen100KbMessage,
            MustBeImage = true,
        };

        public string Filter { get; set; }

        /// <summary>
        /// In bytes.
        /// </summary>
        public long MaxFileSize { get; set; } = 10 * 1024 * 1024;

        public string TooHugeFileMessage { get; set; } = Properties.Russian.LoadFileSettings_DefaultTooHugeFileMessage;

        public bool MustBeImage { get; set; }
    }
}
