/*
 * Turns an icon description into a rotated WPF Image and places it on a WPF map within the given
 * layer. DrawIcon builds the image and returns the map's handle for it. The owning layer keeps
 * that handle and later passes it to Erase to remove the drawing.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Scout.Infrastructure.Client.Drawing;
using Scout.Infrastructure.Geo;
using Scout.Plugins.Map.Client.Drawing.Wpf;
using Scout.Plugins.Map.Client.Layers;
using Scout.Plugins.Map.Client.Map.Wpf;

namespace Scout.Explorer.Modules.Charts.Layer
{
    /// <summary>
    /// Класс, предназначенный для рисования иконок тележек.
    /// </summary>
    public sealed class WpfChartUnitIconDrawer : WpfDrawerBase, IChartUnitIconDrawer
    {
        private readonly ILayer _layer;

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="map">Карта, на которой будет отображаться иконка.</param>
        /// <param name="layer">Слой, в котором будет отображаться иконка.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public WpfChartUnitIconDrawer(IWpfMap map, ILayer layer)
            : base(map)
        {
            _layer = layer;
        }

        /// <inheritdoc cref="IChartUnitIconDrawer.DrawIcon"/>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public object DrawIcon(ImageInfo iconImageInfo, Location location, short angle)
        {
            var iconDrawing = CreateIconDrawing(iconImageInfo, angle);
            return DrawElementAt(location, iconDrawing);
        }

        /// <inheritdoc cref="IChartUnitIconDrawer.Erase"/>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Erase(object drawnObject)
        {
            Map.RemoveDrawingObject(drawnObject);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private object DrawElementAt(Location location, FrameworkElement element)
        {
            // The object the map returns is the handle that Erase later hands to
            // RemoveDrawingObject.
            return Map.AddDrawingObject(element, _layer, location);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Image CreateIconDrawing(ImageInfo iconImageInfo, short angle)
        {
            // A missing size falls back to a 32 by 32 box for both dimensions.
            var width = iconImageInfo.Size?.Width ?? 32d;
            var height = iconImageInfo.Size?.Height ?? 32d;

            // Negative margins of half the size shift the image so its centre, not its top-left
            // corner, lands on the map location. For the default 32 by 32 icon the margin is
            // -16,-16.
            var iconDrawingCenter = new Thickness(-width / 2d, -height / 2d, 0d, 0d);

            // The rotation is by angle degrees about iconImageInfo.Origin, which WPF reads as a
            // fraction of the image's width and height.
            var image = new Image
            {
                Source = iconImageInfo.GetImageSource(),
                Margin = iconDrawingCenter,
                RenderTransformOrigin = iconImageInfo.Origin,
                RenderTransform = new RotateTransform(angle),
                Width = width,
                Height = height
            };

            // High-quality scaling keeps the bitmap smooth when WPF resizes or rotates it.
            RenderOptions.SetBitmapScalingMode(image, BitmapScalingMode.HighQuality);

            return image;
        }
    }
}
