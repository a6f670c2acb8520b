using System;
using System.Collections.Concurrent;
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
        // Pictures the user loaded (custom unit icons), by key. Kept here rather than in the
        // struct, so that copies of an ImageInfo share the bytes.
        private static readonly ConcurrentDictionary<string, byte[]> CustomImages = new ConcurrentDictionary<string, byte[]>();

        private const string CustomImageUriPrefix = "scout-image://custom/";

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
        /// A picture loaded by the user rather than one shipped with the program.
        /// </summary>
        public bool IsCustom => Uri != null && Uri.OriginalString.StartsWith(CustomImageUriPrefix, StringComparison.Ordinal);

        /// <summary>
        /// The drawn size: Size when set, else the picture's own.
        /// </summary>
        public Size SizeValue
        {
            get
            {
                if (Size.HasValue)
                {
                    return Size.Value;
                }

                var source = GetImageSource();
                return source != null ? new Size(source.Width, source.Height) : new Size();
            }
        }

        /// <summary>
        /// Makes the picture the given bytes, registered under the key; the Uri names the key,
        /// so drawers that cache pictures by Uri keep one per key.
        /// </summary>
        public void SetImage(byte[] image, string key)
        {
            CustomImages[key] = image ?? new byte[0];
            Uri = new Uri(CustomImageUriPrefix + Uri.EscapeDataString(key), UriKind.Absolute);
        }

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
                if (IsCustom)
                {
                    return CustomImages.TryGetValue(Uri.UnescapeDataString(Uri.OriginalString.Substring(CustomImageUriPrefix.Length)), out var bytes)
                        ? new MemoryStream(bytes, false)
                        : null;
                }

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
