/*
 * Turns shape descriptions (images, bordered text, ellipses, lines, polylines, polygons,
 * rectangles) into deferred GDI+ drawing actions. Each Render method resolves its brushes, pens,
 * fonts and images once, through per-instance caches, and returns a closure that takes a Graphics
 * and an optional dictionary from Location to precomputed screen Point. Most closures look
 * positions up in that dictionary when it is given and otherwise project through the IGdiMap; the
 * polygon and rectangle closures always project. The image and text closures can read the current
 * Location, and the image closure also the Angle, that AnimatedMapObject attaches to a passed
 * DependencyObject, so one closure follows a moving object each time it runs. GdiGraphicsEventArgs
 * pairs a Graphics with an Int32Rect.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows;
using Scout.Infrastructure.Client.Drawing;
using Scout.Infrastructure.Geo;
using Scout.Plugins.Map.Client.Animation;
using Scout.Plugins.Map.Client.Map.Gdi;
using Point = System.Drawing.Point;
using FontStyle = System.Drawing.FontStyle;

namespace Scout.Plugins.Map.Client.Drawing.Gdi
{
    public class GdiDrawerBase
    {
        #region Fields
        /// <summary>
        /// Closures use this at draw time, not at creation, so projections reflect the map's state
        /// when drawing happens.
        /// </summary>
        protected readonly IGdiMap Map;

        /// <summary>
        /// The caches create entries on first request and this class never removes or disposes
        /// them. Each cached object is shared by every closure that captured it, so disposing one
        /// would break them all.
        /// </summary>
        private readonly Dictionary<Color, SolidBrush> _brushes;
        private readonly Dictionary<LineInfo, Pen> _pens;
        private readonly Dictionary<FontInfo, Font> _fonts;
        private readonly Dictionary<string, FontFamily> _fontFamilies;
        private readonly Dictionary<Uri, Image> _images;
        #endregion

        #region Initializers
        protected GdiDrawerBase(IGdiMap map)
        {
            Map = map;

            _brushes = new Dictionary<Color, SolidBrush>();
            _pens = new Dictionary<LineInfo, Pen>();
            _fonts = new Dictionary<FontInfo, Font>();
            _fontFamilies = new Dictionary<string, FontFamily>();
            _images = new Dictionary<Uri, Image>();
        }
        #endregion

        #region Utility Methods
        /// <summary>
        /// Decodes each Uri only once; a later ImageInfo with the same Uri gets the first decoded
        /// image.
        /// </summary>
        protected Image GetImage(ImageInfo imageInfo)
        {
            if (_images.ContainsKey(imageInfo.Uri))
                return _images[imageInfo.Uri];
            var image = Image.FromStream(imageInfo.GetImageStream());
            _images[imageInfo.Uri] = image;
            return image;
        }

        /// <summary>
        /// Copies all four channels, so alpha is kept: A=128, R=255, G=0, B=0 becomes a
        /// half-transparent red.
        /// </summary>
        protected Color GetColor(System.Windows.Media.Color color)
        {
            return Color.FromArgb(color.A, color.R, color.G, color.B);
        }

        protected SolidBrush GetSolidBrush(Color color)
        {
            if (!_brushes.ContainsKey(color))
                _brushes[color] = new SolidBrush(color);

            return _brushes[color];
        }

        protected SolidBrush GetSolidBrush(System.Windows.Media.Color color)
        {
            return GetSolidBrush(GetColor(color));
        }

        /// <summary>
        /// Keyed by the LineInfo value, so LineInfo equality decides reuse. A null or empty
        /// DashArray leaves the pen solid, and GDI+ scales dash lengths by the pen width.
        /// </summary>
        protected Pen GetPen(LineInfo lineInfo)
        {
            if (!_pens.ContainsKey(lineInfo))
            {
                var pen = new Pen(GetColor(
                    lineInfo.Color),
                    (float) lineInfo.StrokeThickness);
                if (lineInfo.DashArray != null && lineInfo.DashArray.Length > 0)
                    pen.DashPattern = lineInfo.DashArray.Select(item => (float) item).ToArray();
                _pens[lineInfo] = pen;
            }
            return _pens[lineInfo];
        }

        /// <summary>
        /// A null family falls back to Arial; families are cached by their Source string.
        /// </summary>
        private FontFamily GetFontFamily(System.Windows.Media.FontFamily fontFamily)
        {
            if (fontFamily == null)
                fontFamily = new System.Windows.Media.FontFamily("Arial");
            var source = fontFamily.Source;
            if (!_fontFamilies.ContainsKey(source))
                _fontFamilies[source] = new FontFamily(source);
            return _fontFamilies[source];
        }

        protected Font GetFont(FontInfo fontInfo)
        {
            var fontFamily = GetFontFamily(fontInfo.FontFamily);
            // The size is reduced by 2 points, so a FontSize of 12 gives a 10 pt font; the cache
            // key is the unchanged FontInfo.
            if (!_fonts.ContainsKey(fontInfo))
                _fonts[fontInfo] = new Font(fontFamily, fontInfo.FontSize - 2, fontInfo.IsBold ? FontStyle.Bold : FontStyle.Regular, GraphicsUnit.Point);
            return _fonts[fontInfo];
        }

        private static PointF? ToPointF(System.Windows.Point? point)
        {
            if (point == null)
                return null;
            return new PointF((float) point.Value.X, (float) point.Value.Y);
        }

        /// <summary>
        /// Builds a clockwise outline: top edge, then right, bottom and left edges, with an arc
        /// after each edge only where that corner's radius is positive. Each corner arc's box is
        /// twice the radius wide. For rect (0,0,100,40) with all radii 5, the top line ends at x
        /// 90, where the 10-wide top-right arc box begins and spans x 90 to 100. The right edge
        /// then runs down to y 30.
        /// </summary>
        protected static GraphicsPath DrawRoundRect(RectangleF rect, CornerRadius radius)
        {
            var path = new GraphicsPath();

            var x = rect.X;
            var y = rect.Y;
            var width = rect.Width;
            var height = rect.Height;

            var topLeftRadius = (float) radius.TopLeft;
            var topRightRadius = (float) radius.TopRight;
            var bottomLeftRadius = (float) radius.BottomLeft;
            var bottomRightRadius = (float) radius.BottomRight;

            path.AddLine(x + topLeftRadius, y, x + width - topLeftRadius - topRightRadius, y);
            if (topRightRadius > 0)
                path.AddArc(x + width - topLeftRadius - topRightRadius, y, topRightRadius * 2, topRightRadius * 2, 270, 90);
            path.AddLine(x + width, y + topRightRadius, x + width, y + height - topRightRadius - bottomRightRadius);
            if (bottomRightRadius > 0)
                path.AddArc(x + width - bottomLeftRadius - bottomRightRadius, y + height - topRightRadius - bottomRightRadius, bottomRightRadius * 2, bottomRightRadius * 2, 0, 90);
            path.AddLine(x + width - bottomLeftRadius - bottomRightRadius, y + height, x + bottomLeftRadius, y + height);
            if (bottomLeftRadius > 0)
                path.AddArc(x, y + height - topLeftRadius - bottomLeftRadius, bottomLeftRadius * 2, bottomLeftRadius * 2, 90, 90);
            path.AddLine(x, y + height - topLeftRadius - bottomLeftRadius, x, y + topLeftRadius);
            if (topLeftRadius > 0)
                path.AddArc(x, y, topLeftRadius * 2, topLeftRadius * 2, 180, 90);

            // Joins the final segment back to the start of the top edge so fills are closed.
            path.CloseFigure();

            return path;
        }

        /// <summary>
        /// The temporary path is disposed after one fill or draw; only the brush and pen are
        /// cached.
        /// </summary>
        protected static void FillRoundRect(Graphics g, SolidBrush brush, RectangleF rect, CornerRadius radius)
        {
            using (var path = DrawRoundRect(rect, radius))
                g.FillPath(brush, path);
        }

        protected static void DrawRoundRect(Graphics g, Pen pen, RectangleF rect, CornerRadius radius)
        {
            using (var path = DrawRoundRect(rect, radius))
                g.DrawPath(pen, path);
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// The drawn size is ImageInfo.Size when present and otherwise the image's own pixel size;
        /// both are fixed when the closure is created.
        /// </summary>
        public Action<Graphics, Dictionary<Location, Point>> RenderImage(ImageInfo imageInfo, Location imageLocation, DependencyObject animatedObject = null)
        {
            var isAnimated = animatedObject != null;
            var image = GetImage(imageInfo);
            if (image == null)
                return null;
            var width = (float) (imageInfo.Size.HasValue ? imageInfo.Size.Value.Width : image.Width);
            var height = (float) (imageInfo.Size.HasValue ? imageInfo.Size.Value.Height : image.Height);
            return (graphics, points) =>
            {
                var location = imageLocation;
                var angle = imageInfo.Angle ?? 0;
                if (isAnimated)
                {
                    location = AnimatedMapObject.GetLocation(animatedObject) ?? imageLocation;
                    // When ImageInfo has an Angle, the animated Angle replaces it; an unset
                    // attached Angle reads as its default 0. When ImageInfo has no Angle, the
                    // angle stays 0 and no rotation is applied below.
                    angle = (imageInfo.Angle.HasValue ? AnimatedMapObject.GetAngle(animatedObject) : angle) ?? angle;
                }

                // The Dictionary indexer throws if the key is absent, so for an animated object
                // the dictionary must contain its current Location, not just the original one.
                var center = points != null ? points[location] : ToPointF(Map.ToScreenCoordinates(location));
                if (center == null)
                    return;
                // The translate moves the origin to the anchor plus margin, so the rotation turns
                // the image about that point. The two restores return the Graphics to the caller's
                // transform.
                var bagState = graphics.Save();
                graphics.TranslateTransform(center.Value.X + (float)imageInfo.Margin.Left, center.Value.Y + (float)imageInfo.Margin.Top);
                var angleState = graphics.Save();
                if (imageInfo.Angle.HasValue)
                    graphics.RotateTransform((float)angle);
                // Origin is a fraction of the size: Origin (0.5, 1) on a 32×32 image draws from
                // (-16, -32), putting the image's bottom centre on the anchor.
                graphics.DrawImage(image, -width * (float)imageInfo.Origin.X, -height * (float)imageInfo.Origin.Y, width, height);
                graphics.Restore(angleState);
                graphics.Restore(bagState);
            };
        }

        /// <summary>
        /// Pen, brushes and font are resolved once; a null or empty Text makes the closure draw
        /// nothing.
        /// </summary>
        public Action<Graphics, Dictionary<Location, Point>> RenderBorderedText(BorderedTextInfo textInfo, Location textLocation, DependencyObject animatedObject = null)
        {
            var isAnimated = animatedObject != null;
            var borderPen = textInfo.Border.HasValue ? GetPen(textInfo.Border.Value) : null;
            var backgroundBrush = textInfo.BackgroundColor.HasValue ? GetSolidBrush(textInfo.BackgroundColor.Value) : null;
            var textBrush = GetSolidBrush(textInfo.Font.FontColor);
            var text = textInfo.Text;
            var font = GetFont(textInfo.Font);
            return (graphics, points) =>
            {
                if (String.IsNullOrEmpty(text))
                    return;
                var location = textLocation;
                if (isAnimated)
                    location = AnimatedMapObject.GetLocation(animatedObject) ?? textLocation;
                var center = points != null ? points[location] : ToPointF(Map.ToScreenCoordinates(location));

                // Measured on every call because the result depends on the Graphics being drawn
                // to.
                var textSize = graphics.MeasureString(text, font);
                // Worked example: measured text of 60×14 with padding 4 on every side gives a
                // 68×22 box. Origin (0.5, 0.5) then gives left -34 and top -11, which centres the
                // box on the anchor.
                var backgroundRectSize = new SizeF(textSize.Width + (float) textInfo.Padding.Left + (float) textInfo.Padding.Right, textSize.Height + (float) textInfo.Padding.Top + (float) textInfo.Padding.Bottom);
                var left = (float) (-backgroundRectSize.Width*textInfo.Origin.X);
                var top = (float) (-backgroundRectSize.Height*textInfo.Origin.Y);

                if (center != null)
                {
                    var position = new PointF(center.Value.X + (float) textInfo.Margin.Left + left, center.Value.Y + (float) textInfo.Margin.Top + top);
                    var textPosition = new PointF(position.X + (float) textInfo.Padding.Left, position.Y + (float) textInfo.Padding.Top);
                    var backgroundRect = new RectangleF(position, backgroundRectSize);
                    var textRect = new RectangleF(textPosition, textSize);

                    // When a Border is present, the background takes the border's CornerRadius;
                    // otherwise it is a plain rectangle. The background is painted first so the
                    // border and text lie on top.
                    if (backgroundBrush != null)
                        if (textInfo.Border.HasValue)
                            FillRoundRect(graphics, backgroundBrush, backgroundRect, textInfo.Border.Value.CornerRadius);
                        else
                            graphics.FillRectangle(backgroundBrush, backgroundRect);

                    if (borderPen != null)
                        if (textInfo.Border.HasValue)
                            DrawRoundRect(graphics, borderPen, backgroundRect, textInfo.Border.Value.CornerRadius);
                        else
                            graphics.DrawRectangle(borderPen, backgroundRect.Left, backgroundRect.Top, backgroundRect.Width, backgroundRect.Height);
                    // Drawn into a rectangle sized exactly to the measured text, offset by the top
                    // and left padding.
                    graphics.DrawString(textInfo.Text, font, textBrush, textRect);
                }
            };
        }

        /// <summary>
        /// The ellipse is centred on the projected point, with a fixed size in screen units
        /// whatever the map zoom.
        /// </summary>
        public Action<Graphics, Dictionary<Location, Point>> RenderEllipse(EllipseInfo ellipseInfo, Location location)
        {
            var pen = ellipseInfo.Stroke.HasValue ? GetPen(ellipseInfo.Stroke.Value) : null;
            var brush = ellipseInfo.Fill.HasValue ? GetSolidBrush(ellipseInfo.Fill.Value) : null;
            var width = (float) ellipseInfo.Size.Width;
            var height = (float) ellipseInfo.Size.Height;
            return (graphics, points) =>
            {
                var point = points != null ? points[location] : ToPointF(Map.ToScreenCoordinates(location));
                if (point != null)
                {
                    // Truncates to whole pixels: x 100.7 with width 10 gives (int)95.7 = 95.
                    point = new Point((int) (point.Value.X - width/2), (int) (point.Value.Y - height/2));
                    if (brush != null)
                        graphics.FillEllipse(brush, point.Value.X, point.Value.Y, width, height);
                    if (pen != null)
                        graphics.DrawEllipse(pen, point.Value.X, point.Value.Y, width, height);
                }
            };
        }

        /// <summary>
        /// Nothing is drawn if either endpoint cannot be projected.
        /// </summary>
        public Action<Graphics, Dictionary<Location, Point>> RenderLine(LineInfo lineInfo, Location location1, Location location2)
        {
            var pen = GetPen(lineInfo);
            return (graphics, points) =>
            {
                if (pen == null)
                    return;
                var point1 = points != null ? points[location1] : ToPointF(Map.ToScreenCoordinates(location1));
                if (point1 == null)
                    return;
                var point2 = points != null ? points[location2] : ToPointF(Map.ToScreenCoordinates(location2));
                if (point2 == null)
                    return;
                graphics.DrawLine(pen, point1.Value, point2.Value);
            };
        }

        /// <summary>
        /// Points that cannot be projected are dropped, so their neighbours are joined directly.
        /// Fewer than two remaining points draws nothing, which keeps DrawLines from receiving too
        /// few points.
        /// </summary>
        public Action<Graphics, Dictionary<Location, Point>> RenderPolyline(LineInfo lineInfo, List<Location> locations)
        {
            var pen = GetPen(lineInfo);
            return (graphics, points) =>
            {
                if (pen == null)
                    return;
                var screenLocations = new List<PointF>();
                foreach (var location in locations)
                {
                    var point = points != null ? points[location] : ToPointF(Map.ToScreenCoordinates(location));
                    if (point != null)
                        screenLocations.Add(point.Value);
                }
                if (screenLocations.Count < 2)
                    return;
                graphics.DrawLines(pen, screenLocations.ToArray());
            };
        }

        /// <summary>
        /// A fill is built only when both opacity and colour are set. The colour's own alpha is
        /// replaced, so opacity 0.5 gives alpha (int)127.5 = 127.
        /// </summary>
        public Action<Graphics, Dictionary<Location, Point>> RenderPolygon(PolygonInfo polygonInfo)
        {
            var pen = polygonInfo.Border.HasValue ? GetPen(polygonInfo.Border.Value) : null;
            Brush brush = null;
            if (polygonInfo.BackgroundOpacity.HasValue && polygonInfo.BackgroundColor.HasValue)
            {
                var opacity = (int) (polygonInfo.BackgroundOpacity * 255);
                var color = polygonInfo.BackgroundColor.Value;
                brush = GetSolidBrush(System.Drawing.Color.FromArgb(opacity, color.R, color.G, color.B));
            }
            return (graphics, points) =>
            {
                // All vertices are re-projected on each call through the batch method, ignoring
                // the points dictionary. The results are truncated to integer pixels.
                var screenCoordinateses = Map.ToScreenCoordinatesBatch(polygonInfo.Locations, false);
                var screenPoints = new Point[screenCoordinateses.Length];
                for (var i = 0; i < screenCoordinateses.Length; ++i)
                    screenPoints[i] = new Point((int) screenCoordinateses[i].X, (int) screenCoordinateses[i].Y);
                if (brush != null)
                    graphics.FillPolygon(brush, screenPoints);
                if (pen != null)
                    graphics.DrawPolygon(pen, screenPoints);
            };
        }

        /// <summary>
        /// Width and Height are screen units centred on the projected RectangleLocation. The points
        /// dictionary is not used, and an unprojectable location draws nothing.
        /// </summary>
        public Action<Graphics, Dictionary<Location, Point>> RenderRectangle(RectangleInfo rectangleInfo)
        {
            var pen = rectangleInfo.Border.HasValue ? GetPen(rectangleInfo.Border.Value) : null;
            var brush = rectangleInfo.BackgroundColor.HasValue ? GetSolidBrush(rectangleInfo.BackgroundColor.Value) : null;
            var width = rectangleInfo.Width;
            var height = rectangleInfo.Height;
            return (graphics, points) =>
            {
                var point = Map.ToScreenCoordinates(rectangleInfo.RectangleLocation);
                if (point == null)
                    return;
                var center = new PointF((float) point.Value.X, (float) point.Value.Y);
                center.X -= width/2;
                center.Y -= height/2;
                if (brush != null)
                    graphics.FillRectangle(brush, center.X, center.Y, width, height);
                if (pen != null)
                    graphics.DrawRectangle(pen, center.X, center.Y, width, height);
            };
        }

        #endregion
    }
    /// <summary>
    /// Carries the Graphics to draw with, together with an Int32Rect, to event handlers.
    /// </summary>
    public class GdiGraphicsEventArgs : EventArgs
    {
        public Graphics Graphics { get; set; }
        public Int32Rect Rect { get; set; }
        public GdiGraphicsEventArgs(Graphics graphics, Int32Rect rect)
        {
            Graphics = graphics;
            Rect = rect;
        }
    }
}
