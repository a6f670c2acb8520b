using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using Scout.Infrastructure.Client.Drawing;
using Scout.Infrastructure.Geo;
using Scout.Plugins.Map.Client.Map.Wpf;

namespace Scout.Plugins.Map.Client.Drawing.Wpf
{
    /// <summary>
    /// The WPF counterpart of GdiDrawerBase: turns the drawing descriptions into elements for a
    /// WPF map. An element placed at a location is offset through its Margin, so that the point
    /// given by Origin (a fraction of its size) sits on the location.
    /// </summary>
    public class WpfDrawerBase
    {
        protected readonly IWpfMap Map;

        protected WpfDrawerBase(IWpfMap map)
        {
            Map = map;
        }

        #region Utility Methods

        protected static SolidColorBrush GetSolidBrush(Color color)
        {
            var brush = new SolidColorBrush(color);
            brush.Freeze();
            return brush;
        }

        protected static void ApplyStroke(Shape shape, LineInfo lineInfo)
        {
            shape.Stroke = GetSolidBrush(lineInfo.Color);
            shape.StrokeThickness = lineInfo.StrokeThickness;
            if (lineInfo.DashArray != null)
            {
                shape.StrokeDashArray = new DoubleCollection(lineInfo.DashArray);
            }
        }

        protected TextBlock CreateTextBlock(FontInfo fontInfo, string text, Thickness margin = default(Thickness))
        {
            return new TextBlock
            {
                Text = text ?? string.Empty,
                FontFamily = fontInfo.FontFamily ?? new FontFamily("Arial"),
                FontSize = fontInfo.FontSize > 0 ? fontInfo.FontSize : 12,
                FontWeight = fontInfo.IsBold ? FontWeights.Bold : FontWeights.Normal,
                Foreground = GetSolidBrush(fontInfo.FontColor),
                Margin = margin,
            };
        }

        #endregion

        #region Render Methods

        /// <summary>
        /// Without a Size the picture keeps its own size. An Angle turns it around its Origin.
        /// </summary>
        public FrameworkElement RenderImage(ImageInfo imageInfo)
        {
            var source = imageInfo.GetImageSource();
            var width = imageInfo.Size?.Width ?? source?.Width ?? 0;
            var height = imageInfo.Size?.Height ?? source?.Height ?? 0;

            var image = new Image
            {
                Source = source,
                Width = width,
                Height = height,
                Stretch = Stretch.Fill,
                RenderTransformOrigin = imageInfo.Origin,
                Margin = new Thickness(imageInfo.Margin.Left - width * imageInfo.Origin.X, imageInfo.Margin.Top - height * imageInfo.Origin.Y, 0, 0),
            };

            if (imageInfo.Angle.HasValue)
            {
                image.RenderTransform = new RotateTransform(imageInfo.Angle.Value);
            }

            return image;
        }

        /// <summary>
        /// Text on a background box; the box is rounded only when it has a border, as in the GDI
        /// drawer.
        /// </summary>
        public FrameworkElement RenderBorderedText(BorderedTextInfo textInfo)
        {
            var border = new Border
            {
                Padding = textInfo.Padding,
                Margin = textInfo.Margin,
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Top,
                Child = CreateTextBlock(textInfo.Font, textInfo.Text, textInfo.TextBlockPadding),
            };

            if (textInfo.BackgroundColor.HasValue)
            {
                border.Background = GetSolidBrush(textInfo.BackgroundColor.Value);
            }

            if (textInfo.Border.HasValue)
            {
                border.BorderBrush = GetSolidBrush(textInfo.Border.Value.Color);
                border.BorderThickness = new Thickness(textInfo.Border.Value.StrokeThickness);
                border.CornerRadius = textInfo.Border.Value.CornerRadius;
            }

            // The size is known only after layout, so the Origin shift follows it.
            var origin = textInfo.Origin;
            var shift = new TranslateTransform();
            border.RenderTransform = shift;
            border.SizeChanged += (s, e) =>
            {
                shift.X = -e.NewSize.Width * origin.X;
                shift.Y = -e.NewSize.Height * origin.Y;
            };

            return border;
        }

        /// <summary>
        /// A text box with a tail of BalloonTailWidth whose tip is the anchor point; the box
        /// sits above the tail.
        /// </summary>
        public List<FrameworkElement> RenderBalloon(BalloonInfo balloonInfo)
        {
            var tailWidth = balloonInfo.BalloonTailWidth;
            var bodyInfo = balloonInfo.BalloonBody;
            bodyInfo.Origin = new Point(0.5, 1);
            bodyInfo.Margin = new Thickness(bodyInfo.Margin.Left, bodyInfo.Margin.Top - tailWidth + 1, bodyInfo.Margin.Right, bodyInfo.Margin.Bottom);

            var tail = new Polygon
            {
                Points = new PointCollection { new Point(0, 0), new Point(-tailWidth / 2, -tailWidth), new Point(tailWidth / 2, -tailWidth) },
            };

            if (bodyInfo.BackgroundColor.HasValue)
            {
                tail.Fill = GetSolidBrush(bodyInfo.BackgroundColor.Value);
            }

            if (bodyInfo.Border.HasValue)
            {
                ApplyStroke(tail, bodyInfo.Border.Value);
            }

            return new List<FrameworkElement> { RenderBorderedText(bodyInfo), tail };
        }

        /// <summary>
        /// Centred on the location it is added at.
        /// </summary>
        public FrameworkElement RenderEllipse(EllipseInfo ellipseInfo)
        {
            var ellipse = new Ellipse
            {
                Width = ellipseInfo.Size.Width,
                Height = ellipseInfo.Size.Height,
                Margin = new Thickness(-ellipseInfo.Size.Width / 2, -ellipseInfo.Size.Height / 2, 0, 0),
            };

            if (ellipseInfo.Fill.HasValue)
            {
                ellipse.Fill = GetSolidBrush(ellipseInfo.Fill.Value);
            }

            if (ellipseInfo.Stroke.HasValue)
            {
                ApplyStroke(ellipse, ellipseInfo.Stroke.Value);
            }

            return ellipse;
        }

        /// <summary>
        /// In screen coordinates of the map's current view; a location the map cannot project
        /// leaves the line empty.
        /// </summary>
        public FrameworkElement RenderLine(LineInfo lineInfo, Location location1, Location location2)
        {
            var line = new Line();
            ApplyStroke(line, lineInfo);

            var point1 = Map.ToScreenCoordinates(location1);
            var point2 = Map.ToScreenCoordinates(location2);
            if (point1 != null && point2 != null)
            {
                line.X1 = point1.Value.X;
                line.Y1 = point1.Value.Y;
                line.X2 = point2.Value.X;
                line.Y2 = point2.Value.Y;
            }

            return line;
        }

        /// <summary>
        /// Uses the screen points when given, else projects the locations. The fill needs both a
        /// colour and an opacity, whose value replaces the colour's alpha.
        /// </summary>
        public FrameworkElement RenderPolygon(PolygonInfo polygonInfo)
        {
            var points = polygonInfo.Points != null && polygonInfo.Points.Length > 0
                ? polygonInfo.Points
                : Map.ToScreenCoordinatesBatch(polygonInfo.Locations ?? new Location[0]);

            var polygon = new Polygon { Points = new PointCollection(points ?? Enumerable.Empty<Point>()) };

            if (polygonInfo.BackgroundOpacity.HasValue && polygonInfo.BackgroundColor.HasValue)
            {
                var color = polygonInfo.BackgroundColor.Value;
                polygon.Fill = GetSolidBrush(Color.FromArgb((byte)(polygonInfo.BackgroundOpacity.Value * 255), color.R, color.G, color.B));
            }

            if (polygonInfo.Border.HasValue)
            {
                ApplyStroke(polygon, polygonInfo.Border.Value);
            }

            return polygon;
        }

        #endregion
    }
}
