/*
 * Holds two small read-only types for the fuel sensor expert mode. One is a point that pairs a
 * time with a boolean flag. The other wraps a processing mode with a display title and 16- and
 * 24-pixel icons. The icons are built lazily from relative resource paths chosen by the mode.
 */
using System;
using Scout.Infrastructure.Client;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.FuelLevel.ExpertMode
{
    /// <summary>
    /// Both fields are readonly and set only by the constructor, so a point cannot change after
    /// creation; default(AllowingSensorPoint) gives DateTime.MinValue and false.
    /// </summary>
    struct AllowingSensorPoint
    {
        public readonly DateTime Timestamp;
        public readonly bool Allows;

        public AllowingSensorPoint(DateTime timestamp, bool allows)
        {
            Timestamp = timestamp;
            Allows = allows;
        }
    }  
    #region ProcessingModeViewModel

    /// <summary>
    /// Режим экспертной обработки
    /// </summary>
    sealed class ProcessingModeViewModel
    {
        /// <summary>
        /// Set once in the constructor; Title, Icon24 and Icon16 are all derived from this value.
        /// </summary>
        private readonly ProcessingMode _processingMode;
        private readonly string _title;

        public ProcessingMode ProcessingMode
        {
            get { return _processingMode; }
        }

        public string Title
        {
            get { return _title; }
        }

        private System.Windows.Media.ImageSource _icon24;
        public System.Windows.Media.ImageSource Icon24
        {
            get
            {
                // Built on first read and cached in _icon24, so later reads return the same
                // BitmapImage. Chunked selects the chunk image; every other mode, not only
                // Continious, gets the full-processing image.
                return _icon24 ?? (_icon24 = new System.Windows.Media.Imaging.BitmapImage(
                    ProcessingMode == ProcessingMode.Chunked ? new Uri(@"Resources/icon_process_chunk_24.png", UriKind.Relative) : new Uri(@"Resources/icon_process_full_24.png", UriKind.Relative)));
            }
        }

        private System.Windows.Media.ImageSource _icon16;
        public System.Windows.Media.ImageSource Icon16
        {
            get
            {
                // Same lazy caching and mode test as Icon24, using the 16-pixel image files.
                return _icon16 ?? (_icon16 = new System.Windows.Media.Imaging.BitmapImage(
                    ProcessingMode == ProcessingMode.Chunked ? new Uri(@"Resources/icon_process_chunk_16.png", UriKind.Relative) : new Uri(@"Resources/icon_process_full_16.png", UriKind.Relative)));
            }
        }

        public ProcessingModeViewModel(ProcessingMode processingMode)
        {
            _processingMode = processingMode;

            // Only Chunked and Continious (full) receive a title. For any other mode, Title stays null.
            if (processingMode == ProcessingMode.Chunked)
                _title = @"Кусочная обработка";

            if (processingMode == ProcessingMode.Continious)
                _title = @"Полная обработка";
        }
    }

    #endregion
}
