using System.Windows;
using System.Windows.Controls;

using Scout.Explorer.Modules.Units.Properties;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Drawing;
using Scout.Plugins.Core.Client.Settings.IconSettings;
using System.Windows.Media.Imaging;
using Scout.Infrastructure.Client.Async;
using System.IO;
using System.Windows.Media;

namespace Scout.Explorer.Modules.Units.UnitInformation.Icons
{
    /// <summary>
    /// View model for an icon, used in the IconContainerViewModel.
    /// </summary>
    public class IconViewModel : ViewModelBase
    {
        private bool _isDefault;

        /// <summary>
        /// Indicates whether this icon is the default icon for this IconType.
        /// </summary>
        public bool IsDefault
        {
            get { return _isDefault; }
            set { _isDefault = value; }
        }

        private IconSetting _iconInfo;

        /// <summary>
        /// The backing IconSetting for this IconViewModel.
        /// </summary>
        public IconSetting IconInfo
        {
            get { return _iconInfo; }
            set { _iconInfo = value; }
        }

        private byte[] _imageBytes;
        /// <summary>
        /// The image data used to create the actual image
        /// </summary>
        private byte[] ImageBytes
        {
            get { return _imageBytes; }
            set { _imageBytes = value; }
        }

        private ImageSource _imageSource;

        /// <summary>
        /// The image associated with this IconViewModel.
        /// </summary>
        public ImageSource ImageSource
        {
            get { return _imageSource; }
            set
            {
                _imageSource = value;
                RaisePropertyChanged("ImageSource");
            }
        }

        private double _width;

        /// <summary>
        /// The width to use for the icon.
        /// </summary>
        public double Width
        {
            get { return _width; }
            set
            {
                _width = value;
                RaisePropertyChanged("Width");
            }
        }

        private double _height;

        /// <summary>
        /// The height to use for the icon.
        /// </summary>
        public double Height
        {
            get { return _height; }
            set
            {
                _height = value;
                RaisePropertyChanged("Height");
            }
        }

        /// <summary>
        /// Initializes this IconViewModel with the specified ImageInfo.
        /// </summary>
        /// <param name="imageInfo">The ImageInfo containing the image data to display.</param>
        /// <param name="isDefault">Indicates whether this is the default image for this IconType.</param>
        public IconViewModel(ImageInfo imageInfo, bool isDefault)
        {
            // ImageBytes is never set by this constructor, so ToIconSetting on an instance built
            // this way returns a setting with a null Image.
            this.IsDefault = isDefault;

            // Falls back to 50 for each side when the image info carries no size; a present but
            // zero size is kept as is.
            this.Width = imageInfo.Size != null ? imageInfo.Size.Value.Width : 50;
            this.Height = imageInfo.Size != null ? imageInfo.Size.Value.Height : 50;

            // Decoding is queued to the UI thread, so ImageSource is still null right after the
            // constructor returns and is filled in later through change notification.
            ThreadExtensions.BeginInvokeInUiThread(() =>
            {
                BitmapImage image = null;
                // A null stream leaves ImageSource null, giving an icon with no picture.
                Stream imageStream = imageInfo.GetImageStream();
                if (imageStream != null)
                {
                    image = ImageInfo.StreamToBitmapImage(imageStream);
                }

                ImageSource = image;
            });
        }

        /// <summary>
        /// Initializes this IconViewModel with the specified image data.
        /// </summary>
        /// <param name="imageBytes">The image data to display.</param>
        /// <param name="width">The width of the icon; 50 is used when not positive.</param>
        /// <param name="height">The height of the icon; 50 is used when not positive.</param>
        public IconViewModel(byte[] imageBytes, double width, double height)
        {
            this.IsDefault = false;

            // Kept so ToIconSetting can hand back the same raw data the preview was decoded from.
            ImageBytes = imageBytes;
            // Zero or negative sizes fall back to 50, e.g. width 0 and height 32 give 50 by 32.
            this.Width = width > 0 ? width : 50;
            this.Height = height > 0 ? height : 50;

            ThreadExtensions.BeginInvokeInUiThread(()=>
            {
                BitmapImage image;
                // The stream is disposed right after decoding, so the image must be fully read by
                // StreamToBitmapImage before this block ends.
                using (var memStream = new MemoryStream(imageBytes))
                {
                    image = ImageInfo.StreamToBitmapImage(memStream);
                }

                ImageSource = image;
            });
        }

        /// <summary>
        /// Carries only the image data and size; IsDefault is not part of the returned setting.
        /// </summary>
        public IconSetting ToIconSetting()
        {
            return new IconSetting()
            {
                Image = ImageBytes,
                Width = this.Width,
                Height = this.Height
            };
        }

    }
}
