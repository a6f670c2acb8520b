using System;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Scout.Infrastructure.Client.Drawing
{
    /// <summary>
    /// A picture drawn on a map or chart: where it comes from, its size, the point of it that
    /// sits on the location (Origin, relative 0..1), an offset and an optional rotation.
    /// </summary>
    public struct ImageInfo
    {
        /// <summary>
        /// A resource ("/Assembly;component/..." or pack URI) or a file.
        /// </summary>
        public Uri Uri;

        /// <summary>
        /// Null means the picture's own size.
        /// </summary>
        public Size? Size;

        public Point Origin;

        public Thickness Margin;

        /// <summary>
        /// Degrees clockwise; null for a picture that never turns.
        /// </summary>
        public double? Angle;

        /// <summary>
        /// Opens the picture's bytes; null when the Uri is missing or cannot be read.
        /// </summary>
        public Stream GetImageStream()
        {
            if (Uri == null)
            {
                return null;
            }

            try
            {
                if (Uri.IsAbsoluteUri && Uri.IsFile)
                {
                    return File.OpenRead(Uri.LocalPath);
                }

                return Application.GetResourceStream(Uri)?.Stream;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public ImageSource GetImageSource()
        {
            var stream = GetImageStream();
            if (stream == null)
            {
                return null;
            }

            using (stream)
            {
                return StreamToBitmapImage(stream);
            }
        }

        /// <summary>
        /// Decodes the whole stream at once and freezes the image, so the stream may be closed
        /// and the image used from any thread.
        /// </summary>
        public static BitmapImage StreamToBitmapImage(Stream stream)
        {
            var image = new BitmapImage();
            image.BeginInit();
            image.CacheOption = BitmapCacheOption.OnLoad;
            image.StreamSource = stream;
            image.EndInit();
            image.Freeze();
            return image;
        }
    }
}
