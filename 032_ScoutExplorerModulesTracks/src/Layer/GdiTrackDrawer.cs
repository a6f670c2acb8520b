/*
 * Draws vehicle tracks on a GDI map layer by turning each track part into a deferred drawing
 * callback rather than a retained shape. The Render methods build these callbacks, each bound to a
 * map location or area, and the caller collects them into a TrackDrawObject. AddTrack then
 * registers one combined callback with the map. On every repaint that callback re-projects the
 * track's locations to screen points and runs each part, skipping parts outside the current view.
 * Pens are cached per color in three dictionaries shared by all tracks this drawer handles.
 */
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using Scout.Explorer.Modules.Tracks.Layer.Data;
using Scout.Infrastructure.Geo;
using Scout.Plugins.Core.Client.Tracks;
using Scout.Plugins.Map.Client.Drawing.Gdi;
using Scout.Plugins.Map.Client.Layers;
using Scout.Plugins.Map.Client.Map;
using Scout.Plugins.Map.Client.Map.Gdi;
using Scout.Platform.Metadata;
using System;
using System.Collections.Generic;

namespace Scout.Explorer.Modules.Tracks.Layer
{
	class GdiTrackDrawer : GdiDrawerBase, ITrackDrawer
	{
		/// <summary>
		/// Pairs a drawing callback with the geographic anchor used to cull it: either a single
		/// location or a bounding area. The callback receives the Graphics and a
		/// location-to-screen-point map that is built once per repaint.
		/// </summary>
		private class LocatedAction
		{
			private readonly Action<System.Drawing.Graphics, Dictionary<Location, System.Drawing.Point>> _action;
			private readonly Location _location;
			private readonly Area _area;
			/// <summary>
			/// Set only by the area constructor, so Invoke knows which of the two anchor fields
			/// holds a value.
			/// </summary>
			private readonly bool _hasArea;


			[MethodImpl(MethodImplOptions.NoInlining)]public LocatedAction(Location location, Action<System.Drawing.Graphics, Dictionary<Location, System.Drawing.Point>> action)
			{
				_location = location;
				_action = action;
			}




			[MethodImpl(MethodImplOptions.NoInlining)]public LocatedAction(Area area, Action<System.Drawing.Graphics, Dictionary<Location, System.Drawing.Point>> action)
			{
				_area = area;
				_hasArea = true;
				_action = action;
			}




			/// <summary>
			/// An action built from an area runs the area test, and one built from a location runs
			/// the location test. Only the test for the field that was set is used.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]public void Invoke(Area viewArea, System.Drawing.Graphics graphics, Dictionary<Location, System.Drawing.Point> points)
			{
				// Culling happens before the callback runs. A part anchored at a point outside the
				// view is skipped even if its drawn text would reach into the view.
				if (_hasArea ? !viewArea.IsIntersectsWith(_area) : !viewArea.Contains(_location)) return;

				if (_action != null)
					_action(graphics, points);
			}
		}

		/// <summary>
		/// Layer passed to the map when the combined drawing object is registered in AddTrack.
		/// </summary>
		private readonly ILayer _layer;
		/// <summary>
		/// Pen caches keyed only by color. Solid lines, dashed lines and signature borders each
		/// have their own dictionary, so a dashed pen never replaces a solid pen of the same color.
		/// </summary>
		private readonly Dictionary<Color, System.Drawing.Pen> _linePens;
		private readonly Dictionary<Color, System.Drawing.Pen> _lineDashedPens;
		private readonly Dictionary<Color, System.Drawing.Pen> _signaturePens;

		/// <summary>
		/// Exposes the base class map through the interface, which is typed as IMap.
		/// </summary>
		IMap ITrackDrawer.Map
		{
			[MethodImpl(MethodImplOptions.NoInlining)]get
			{
				return Map;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]public GdiTrackDrawer(IGdiMap map, ILayer layer)
			: base(map)
		{
			_layer = layer;
			_linePens = new Dictionary<Color, System.Drawing.Pen>();
			_lineDashedPens = new Dictionary<Color, System.Drawing.Pen>();
			_signaturePens = new Dictionary<Color, System.Drawing.Pen>();
		}




		/// <summary>
		/// Dark mode uses the border color instead of the main color. The result is rebuilt
		/// component by component into a System.Drawing color so that it can be used as a
		/// dictionary key and by GDI brushes.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]private Color GetColor(TrackViewModel track, TrackColoringInfo coloringInfo, bool isDark)
		{
			var color = isDark ? track.DrawOptions.GetBorderColor(coloringInfo) : track.DrawOptions.GetColor(coloringInfo);
			return Color.FromArgb(color.A, color.R, color.G, color.B);
		}




		[MethodImpl(MethodImplOptions.NoInlining)]private System.Drawing.Brush GetBrush(TrackViewModel track, TrackColoringInfo coloringInfo, bool isDark)
		{
			var color = GetColor(track, coloringInfo, isDark);
			return GetSolidBrush(color);
		}




		/// <summary>
		/// Builds a pen only the first time a color is seen in the given dictionary. Later calls
		/// with the same color return that first pen unchanged, whatever thickness, dash or corner
		/// settings they pass. The thickness is truncated to an integer, so 1.8 becomes 1.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]private System.Drawing.Pen GetPen(TrackViewModel track, BoundLineInfo settings, IDictionary<Color, System.Drawing.Pen> dictionary)
		{
			var color = GetColor(track, settings.StrokeColoring, settings.IsDark);
			if (!dictionary.ContainsKey(color))
			{
				var pen = new System.Drawing.Pen(color, (int)settings.StrokeThickness);
				// The dash array is converted element by element to float, the type the GDI pen
				// requires.
				if (settings.DashArray != null && settings.DashArray.Length > 0)
					pen.DashPattern = settings.DashArray.Select(d => (float)d).ToArray();
				// Only the top-left corner radius is consulted. Any positive value switches the
				// pen to rounded joins.
				if (settings.CornerRadius.TopLeft > 0)
					pen.LineJoin = System.Drawing.Drawing2D.LineJoin.Round;
				dictionary[color] = pen;
			}
			return dictionary[color];
		}




		[MethodImpl(MethodImplOptions.NoInlining)]private System.Drawing.Pen GetLinePen(TrackViewModel track, BoundLineInfo settings)
		{
			// The dictionary is chosen with the same dash test that GetPen applies, so each
			// dictionary holds pens of only one kind.
			var dictionary = settings.DashArray != null && settings.DashArray.Length > 0 ? _lineDashedPens : _linePens;
			return GetPen(track, settings, dictionary);
		}




		[MethodImpl(MethodImplOptions.NoInlining)]private System.Drawing.Pen GetSignaturePen(TrackViewModel track, BoundLineInfo settings)
		{
			return GetPen(track, settings, _signaturePens);
		}




		/// <summary>
		/// Removes the track's current map object, copies the part lists from the freshly rendered
		/// object into the existing one, and registers it again. Because the lists are copied, the
		/// caller keeps using the same TrackDrawObject instance.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]public TrackDrawObject RedrawTrack(TrackViewModel track,
			TrackDrawObject trackDrawingObject, TrackDrawObject newTrackDrawingObject)
		{
			if (trackDrawingObject.DrawedObject != null)
				Map.RemoveDrawingObject(trackDrawingObject.DrawedObject);
			trackDrawingObject.Lines = newTrackDrawingObject.Lines.ToList();
			trackDrawingObject.Arrows = newTrackDrawingObject.Arrows.ToList();
			trackDrawingObject.ArrowSignatures = newTrackDrawingObject.ArrowSignatures.ToList();
			trackDrawingObject.BreakSignatures = newTrackDrawingObject.BreakSignatures.ToList();
			trackDrawingObject.ParkingSignatures = newTrackDrawingObject.ParkingSignatures.ToList();
			return AddTrack(track, trackDrawingObject);
		}




		[MethodImpl(MethodImplOptions.NoInlining)]public void RedrawTrackPreparing(TrackViewModel track,
			TrackDrawObject oldTrackDrawingObject)
		{
		}


		/// <summary>
		/// Clearing DrawedObject afterwards means a second RemoveTrack, or a RedrawTrack, will not
		/// try to remove the same map object again.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]public void RemoveTrack(TrackDrawObject drawingObject)
		{
			if (drawingObject.DrawedObject != null)
				Map.RemoveDrawingObject(drawingObject.DrawedObject);
			drawingObject.DrawedObject = null;
		}




		/// <summary>
		/// Each list is filtered to LocatedAction, so entries that are not located actions are
		/// dropped here. The lists are captured by the closure below, which is why RedrawTrack
		/// replaces them before calling this.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]public TrackDrawObject AddTrack(TrackViewModel track,
			TrackDrawObject trackDrawingObject)
		{
			var lineActions = trackDrawingObject.Lines.OfType<LocatedAction>().ToList();
			var arrowActions = trackDrawingObject.Arrows.OfType<LocatedAction>().ToList();
			var arrowSignatureActions = trackDrawingObject.ArrowSignatures.OfType<LocatedAction>().ToList();
			var breakSignatureActions = trackDrawingObject.BreakSignatures.OfType<LocatedAction>().ToList();
			// Each parking signature holds several map objects, which are flattened into one list.
			var stopSignatureActions = trackDrawingObject.ParkingSignatures.SelectMany(s => s.MapObjects)
				.OfType<LocatedAction>().ToList();

			Action<System.Drawing.Graphics> d = graphics =>
			{
				// With no view area, for example before the map has a size, nothing is drawn for
				// this repaint.
				var viewArea = Map.GetViewArea();
				if (!viewArea.HasValue) return;
				// Screen positions are recomputed on every repaint, so panning or zooming needs no
				// re-render. The float coordinates are truncated to whole pixels.
				var points = TrackDrawHelper.CalculateScreenPositions(Map, track).ToDictionary(p => p.Key, p => new System.Drawing.Point((int)p.Value.X, (int)p.Value.Y));
				// Parts are drawn in a fixed order: lines, arrows, arrow signatures, break
				// signatures and stop signatures. Later groups paint over earlier ones.
				lineActions.ForEach(line => line.Invoke(viewArea.Value, graphics, points));
				arrowActions.ForEach(arrow => arrow.Invoke(viewArea.Value, graphics, points));
				arrowSignatureActions.ForEach(signature => signature.Invoke(viewArea.Value, graphics, points));
				breakSignatureActions.ForEach(signature => signature.Invoke(viewArea.Value, graphics, points));
				stopSignatureActions.ForEach(signature => signature.Invoke(viewArea.Value, graphics, points));
			};

			// The returned handle is stored so that RemoveTrack and RedrawTrack can later remove
			// exactly this object from the map.
			trackDrawingObject.DrawedObject = Map.AddDrawingObject(d, _layer);
			return trackDrawingObject;
		}




		[MethodImpl(MethodImplOptions.NoInlining)]public void RefreshTrack(TrackViewModel track, TrackDrawObject trackDrawingObject)
		{
		}




		/// <summary>
		/// The whole track is removed and registered again from its current lists, not just the one
		/// parking object.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]public void RedrawParking(TrackViewModel track,
			TrackDrawObject trackDrawingObject, ParkingSignatureObject parkingObject)
		{
			RemoveTrack(trackDrawingObject);
			AddTrack(track, trackDrawingObject);
		}




		[MethodImpl(MethodImplOptions.NoInlining)]public void UpdateBinding()
		{
			// Only queues a map refresh. The next repaint re-reads the draw options that the
			// callbacks consult.
			Map.EnqueueRefresh();
		}




		/// <summary>
		/// The line-visibility flag is read from the track at draw time, so toggling it needs only
		/// a refresh, not a re-render. Every location in settings must be present in the
		/// screen-point map, because the dictionary indexer throws on a missing key.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]public List<object> RenderBoundPolyLine(TrackViewModel track, BoundLineInfo settings)
		{
			Action<System.Drawing.Graphics, Dictionary<Location, System.Drawing.Point>> action = (graphics, currentPoints) =>
			{
				var trackDrawOptions = track.DrawOptions ?? new TrackDrawOptions();
				if (!trackDrawOptions.IsLineVisible) return;

				var points = settings.Locations.Select(location => currentPoints[location]).ToArray();

				var pen = GetLinePen(track, settings);

				// A segment with exactly two points is drawn as a single line, and any other count
				// goes through DrawLines.
				if (points.Length == 2)
				{
					var p1 = points[0];
					var p2 = points[1];
					graphics.DrawLine(pen, p1, p2);
				}
				else
					graphics.DrawLines(pen, points);
			};

			// A polyline is culled by its outer rectangle, so a line that crosses the view while
			// both of its ends lie outside it is still drawn.
			return new List<object>
			{
				new LocatedAction(settings.OuterRect ?? new Area(), action)
			};
		}




		/// <summary>
		/// The polygon's points were stored in screen coordinates for the node's earlier screen
		/// position. On each draw they are shifted by the node's movement, so the shape follows the
		/// node at a fixed pixel size. For example, if the node was at (100, 50) and is now at
		/// (130, 40), the delta is (30, -10), and a stored point (105, 60) is drawn at (135, 50).
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]public List<object> RenderBoundPolygon(TrackViewModel track, BoundPolygonInfo settings)
		{
			Action<System.Drawing.Graphics, Dictionary<Location, System.Drawing.Point>> action = (graphics, currentPoints) =>
			{
				var trackDrawOptions = track.DrawOptions ?? new TrackDrawOptions();
				if (!trackDrawOptions.IsLineVisible) return;

				var currentNodePoint = currentPoints[settings.NodeLocation];
				var deltaX = currentNodePoint.X - settings.NodePoint.X;
				var deltaY = currentNodePoint.Y - settings.NodePoint.Y;

				var points = settings.Points.Select(p => new System.Drawing.PointF((float)(p.X + deltaX), (float)(p.Y + deltaY))).ToArray();

				var path = new System.Drawing.Drawing2D.GraphicsPath();
				// Each point is joined to the next one, and the last point is joined back to the
				// first, which closes the outline.
				for (var i = 0; i < points.Length; i++)
				{
					var current = points[i];
					var next = i < points.Length - 1 ? points[i + 1] : points[0];
					path.AddLine(current, next);
				}

				graphics.FillPath(GetBrush(track, settings.FillColoring, settings.FillIsDark), path);
				// The border pen comes from the base class overload that takes only the border
				// settings, not from the color-keyed caches used for lines.
				graphics.DrawPath(GetPen(settings.Border), path);
			};

			return new List<object>
			{
				new LocatedAction(settings.NodeLocation, action)
			};
		}




		[MethodImpl(MethodImplOptions.NoInlining)]public List<object> RenderMarker(TrackViewModel track, MarkerInfo settings)
		{
			throw new NotSupportedException();
		}




		/// <summary>
		/// Fonts are created once, when the signature is rendered, and the closure reuses them on
		/// every draw.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]public List<object> RenderArrowSignature(TrackViewModel track, ArrowSignatureInfo settings)
		{
			var dateFont = GetFont(settings.DateFont);
			var timeFont = GetFont(settings.TimeFont);
			var speedFont = GetFont(settings.SpeedFont);

			Action<System.Drawing.Graphics, Dictionary<Location, System.Drawing.Point>> action = (graphics, currentPoints) =>
			{
				var drawOptions = track.DrawOptions ?? new TrackDrawOptions();
				var startPoint = currentPoints[settings.Location];

				// The box is offset from the anchor's screen point by the margin, and the text
				// starts a further padding inside the box.
				var signatureMargin = new System.Drawing.PointF(startPoint.X + (float)settings.Margin.Left, startPoint.Y + (float)settings.Margin.Top);
				var textPadding = new System.Drawing.PointF(signatureMargin.X + (float)settings.Padding.Left, signatureMargin.Y + (float)settings.Padding.Top);
				var speedMarginX = textPadding.X;

				var dateText = settings.DateText;
				// When seconds are shown, the seconds text is appended to the time text.
				var timeText = drawOptions.IsSecondsVisible ? settings.TimeText + settings.TimeSecondsText : settings.TimeText;
				var speedText = settings.SpeedText;

				var dx = (float)settings.Padding.Left;
				var space = (float)settings.Padding.Left;
				var paddingTop = (float)settings.Padding.Top;
				var paddingBottom = (float)settings.Padding.Bottom;
				var spaceBetweenParts = (float)settings.SpaceBetweenTextPartsWidth;

				var dateSize = graphics.MeasureString(dateText, dateFont);
				var timeSize = graphics.MeasureString(timeText, timeFont);
				var speedSize = graphics.MeasureString(speedText, speedFont);

				// The box size starts at left padding by top padding. Each visible part then adds
				// its width plus a gap, and raises the height to the tallest part. Worked example
				// with left padding 4, top padding 2, bottom padding 2, a gap of 5, and date, time
				// and speed each 40, 30 and 20 wide and 12 tall, all visible: width 4+40+5+30+5 =
				// 84, height 12. Speed goes on a second line, so height becomes 24 and width 89.
				// Removing the trailing gap gives 84, adding the right space gives 88, and the
				// bottom padding brings the height to 26.
				var signatureSize = new System.Drawing.SizeF(dx, paddingTop);
				if (drawOptions.IsDateVisible)
				{
					signatureSize.Width += dateSize.Width;
					if (signatureSize.Height < dateSize.Height) signatureSize.Height = dateSize.Height;
					signatureSize.Width += spaceBetweenParts;
				}
				if (drawOptions.IsTimeVisible)
				{
					signatureSize.Width += timeSize.Width;
					if (signatureSize.Height < timeSize.Height) signatureSize.Height = timeSize.Height;
					signatureSize.Width += spaceBetweenParts;
				}
				// The height of the date and time line is kept so that the speed line can be
				// placed directly below it.
				var timeDateLineHeight = signatureSize.Height;
				if (drawOptions.IsSpeedVisible)
				{
					// Speed gets its own line only when both date and time are shown. Otherwise it
					// extends the single line to the right.
					if (drawOptions.IsDateVisible && drawOptions.IsTimeVisible)
						signatureSize.Height += speedSize.Height;
					else
					{
						if (signatureSize.Height < speedSize.Height) signatureSize.Height = speedSize.Height;
						signatureSize.Width += speedSize.Width;
					}
					signatureSize.Width += spaceBetweenParts;
				}
				// Each visible part added one gap, so removing one here leaves gaps only between
				// parts.
				signatureSize.Width -= spaceBetweenParts;
				signatureSize.Width += space;
				signatureSize.Height += paddingBottom;

				// Background and border are drawn before the text, so the text stays on top. The
				// border pen is cached by color in the signature dictionary.
				FillRoundRect(graphics, GetSolidBrush(settings.BackgroundColor), new RectangleF(signatureMargin, signatureSize), settings.Border.CornerRadius);
				DrawRoundRect(graphics, GetSignaturePen(track, settings.Border), new RectangleF(signatureMargin, signatureSize), settings.Border.CornerRadius);

				if (drawOptions.IsDateVisible)
				{
					graphics.DrawString(dateText, dateFont, GetSolidBrush(settings.DateFont.FontColor), textPadding);
					textPadding.X += dateSize.Width;
					textPadding.X += spaceBetweenParts;
				}
				if (drawOptions.IsTimeVisible)
				{
					graphics.DrawString(timeText, timeFont, GetSolidBrush(settings.TimeFont.FontColor), textPadding);
					textPadding.X += timeSize.Width;
					textPadding.X += spaceBetweenParts;
				}
				if (drawOptions.IsSpeedVisible)
				{
					if (drawOptions.IsDateVisible && drawOptions.IsTimeVisible)
					{
						// Returns the pen to the left text edge and moves it down by one line,
						// matching the extra height added in the size calculation.
						textPadding.X = speedMarginX;
						textPadding.Y += timeDateLineHeight;
					}
					graphics.DrawString(speedText, speedFont, GetSolidBrush(settings.SpeedFont.FontColor), textPadding);
				}
			};

			return new List<object>
			{
				new LocatedAction(settings.Location, action)
			};
		}




		/// <summary>
		/// The result can hold several callbacks, all anchored at the stop's location, so they are
		/// culled together.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]public List<object> RenderStopSignature(TrackViewModel track, ParkingSignatureInfo settings)
		{
			var actions = new List<object>();

			if (settings.Sign.HasValue)
				actions.Add(RenderImage(settings.Sign.Value, settings.Location));

			Action<System.Drawing.Graphics, Dictionary<Location, System.Drawing.Point>> action1 = (graphics, currentPoints) =>
			{
				var startPoint = currentPoints[settings.Location];

				// The font for the number is fetched on every draw here, unlike the panel fonts,
				// which are created once below.
				var font = GetFont(settings.NumberFont);
				var text = settings.NumberText;
				var margin = new Thickness(settings.NumberMargin.Left, settings.NumberMargin.Top, settings.NumberMargin.Right, settings.NumberMargin.Bottom);
				var brush = GetSolidBrush(settings.NumberFont.FontColor);

				var point = new System.Drawing.PointF(startPoint.X + (float)margin.Left, startPoint.Y + (float)margin.Top);

				graphics.DrawString(text, font, brush, point);
			};

			actions.Add(action1);

			// The draw options object is captured when the signature is rendered. If the track's
			// options object is later replaced, these callbacks keep reading the old one until the
			// signature is rendered again.
			var drawOptions = track.DrawOptions ?? new TrackDrawOptions();
			if (settings.Panel.HasValue)
			{
				actions.Add(RenderImage(settings.Panel.Value, settings.Location));

				var dateFont = GetFont(settings.DateFont);
				var timeFont = GetFont(settings.TimeFont);
				// The duration font size is lowered by one before the font is built.
				settings.DurationFont.FontSize--;
				var durationOffsetFont = GetFont(settings.DurationFont);
				var dateText1 = settings.DateBeginText;
				var timeText1 = settings.TimeBeginText;
				var dateText2 = settings.DateEndText;
				var timeText2 = settings.TimeEndText;
				var durationText = settings.DurationText;
				// The configured margins are shifted by fixed pixel amounts before use: the date
				// and time block moves 4 left and 1 up, and the duration moves 3 left and 1 up.
				var fixedDateMargin = new Thickness(settings.DateTimeMargin.Left - 4, settings.DateTimeMargin.Top - 1, settings.DateTimeMargin.Right, settings.DateTimeMargin.Bottom);
				var fixedDurationMargin = new Thickness(settings.DurationMargin.Left - 3, settings.DurationMargin.Top - 1, settings.DurationMargin.Right, settings.DurationMargin.Bottom);
				var dateBrush = GetSolidBrush(settings.DateFont.FontColor);
				var timeBrush = GetSolidBrush(settings.TimeFont.FontColor);
				var durationBrush = GetSolidBrush(settings.DurationFont.FontColor);

				Action<System.Drawing.Graphics, Dictionary<Location, System.Drawing.Point>> action2 = (graphics, currentPoints) =>
				{
					var startPoint = currentPoints[settings.Location];

					var space = (float)settings.SpaceBetweenDatePartsWidth;

					// A hidden date measures as empty, so the time column starts at the left edge
					// plus the gap.
					var dateText1Size = drawOptions.IsDateVisible ? graphics.MeasureString(dateText1, dateFont) : SizeF.Empty;
					var timeText1Size = graphics.MeasureString(timeText1, timeFont);
					var dateText2Size = drawOptions.IsDateVisible ? graphics.MeasureString(dateText1, dateFont) : SizeF.Empty;

					var durationPoint = new PointF(startPoint.X + (float)fixedDurationMargin.Left,
						startPoint.Y + (float)fixedDurationMargin.Top);
					graphics.DrawString(durationText, durationOffsetFont, durationBrush, durationPoint);

					var p = new System.Drawing.PointF(startPoint.X + (float)fixedDateMargin.Left, startPoint.Y + (float)fixedDateMargin.Top);

					float x = p.X, y = p.Y;
					// Begin values go on the first row and end values on the second. The second
					// row starts one row height lower, where the row height is the taller of the
					// date and time measurements.
					float maxHeight = Math.Max(dateText1Size.Height, timeText1Size.Height);

					if (drawOptions.IsDateVisible)
					{
						p.X = x;
						p.Y = y;
						graphics.DrawString(dateText1, dateFont, dateBrush, p);

						p.X = x;
						p.Y = y + maxHeight;
						graphics.DrawString(dateText2, dateFont, dateBrush, p);
					}
					p.X = x;
					if (drawOptions.IsTimeVisible)
					{
						p.X = x + dateText1Size.Width + space;
						p.Y = y;
						graphics.DrawString(timeText1, timeFont, timeBrush, p);

						p.X = x + dateText2Size.Width + space;
						p.Y = y + maxHeight;
						graphics.DrawString(timeText2, timeFont, timeBrush, p);
					}
				};

				actions.Add(action2);
			}

			// Only entries that are drawing callbacks of this delegate type pass the filter, and
			// any other kind of entry is dropped. Each survivor is wrapped in a located action
			// anchored at the stop, which also checks the stop-visibility flag on every draw.
			return actions.OfType<Action<System.Drawing.Graphics, Dictionary<Location, System.Drawing.Point>>>()
				.Select(a => new LocatedAction(settings.Location, (graphics, points) =>
				{
					if (!drawOptions.IsStopsVisible) return;
					a(graphics, points);
				})).OfType<object>().ToList();

		}




		/// <summary>
		/// Nothing is produced unless a panel is set. In that case the list starts with a callback
		/// that ensures the anchor has a screen point, followed by the panel image and the text.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]public List<object> RenderBreakSignature(TrackViewModel track, BreakSignatureInfo settings)
		{
			var actions = new List<object>();

			var drawOptions = track.DrawOptions ?? new TrackDrawOptions();
			if (settings.Panel.HasValue)
			{
				Action<System.Drawing.Graphics, Dictionary<Location, System.Drawing.Point>> action2 = (graphics, currentPoints) =>
				{
					// The break location may not be among the track's projected points. This
					// callback adds it to the shared per-repaint map, and it is added before the
					// text callback, which indexes that location directly. If the location cannot
					// be projected, nothing is added.
					if (currentPoints.ContainsKey(settings.Location)) return;
					var p = Map.ToScreenCoordinates(settings.Location);
					if (p == null) return;
					currentPoints[settings.Location] = new System.Drawing.Point((int)p.Value.X, (int)p.Value.Y);
				};

				actions.Add(action2);

				actions.Add(RenderImage(settings.Panel.Value, settings.Location));

				var dateFont = GetFont(settings.DateFont);
				var timeFont = GetFont(settings.TimeFont);
				var titleFont = GetFont(settings.TitleFont);
				var durationOffsetFont = GetFont(settings.DurationFont);
				var dateText1 = settings.DateBeginText;
				var timeText1 = settings.TimeBeginText;
				var dateText2 = settings.DateEndText;
				var timeText2 = settings.TimeEndText;
				var titleText = settings.TitleText;
				var durationText = settings.DurationText;
				// The date and time margin is shifted 2 left and 2 up, and the title and duration
				// margin is shifted 4 left, before use.
				var fixedDateTimeMargin = new Thickness(settings.DateTimeMargin.Left - 2, settings.DateTimeMargin.Top - 2, settings.DateTimeMargin.Right, settings.DateTimeMargin.Bottom);
				var fixedTitleDurationMargin = new Thickness(settings.TitleDurationMargin.Left - 4, settings.TitleDurationMargin.Top, settings.TitleDurationMargin.Right, settings.TitleDurationMargin.Bottom);
				var dateBrush = GetSolidBrush(settings.DateFont.FontColor);
				var timeBrush = GetSolidBrush(settings.TimeFont.FontColor);
				var titleBrush = GetSolidBrush(settings.TitleFont.FontColor);
				var durationBrush = GetSolidBrush(settings.DurationFont.FontColor);

				Action<System.Drawing.Graphics, Dictionary<Location, System.Drawing.Point>> action = (graphics, currentPoints) =>
				{
					var startPoint = currentPoints[settings.Location];

					var space = (float)settings.SpaceBetweenDatePartsWidth;

					var titleTextSize = graphics.MeasureString(titleText, titleFont);
					var dateText1Size = drawOptions.IsDateVisible ? graphics.MeasureString(dateText1, dateFont) : SizeF.Empty;
					var timeText1Size = graphics.MeasureString(timeText1, timeFont);
					var dateText2Size = drawOptions.IsDateVisible ? graphics.MeasureString(dateText1, dateFont) : SizeF.Empty;

					var titlePoint = new PointF(startPoint.X + (float)fixedTitleDurationMargin.Left, startPoint.Y + (float)fixedTitleDurationMargin.Top);
					graphics.DrawString(titleText, titleFont, titleBrush, titlePoint);

					// The duration is drawn directly under the title, moved up 4 pixels from the
					// measured title height.
					var durationPoint = new PointF(startPoint.X + (float)fixedTitleDurationMargin.Left,
						startPoint.Y + (float)fixedTitleDurationMargin.Top + titleTextSize.Height - 4);
					graphics.DrawString(durationText, durationOffsetFont, durationBrush, durationPoint);

					var p = new System.Drawing.PointF(startPoint.X + (float)fixedDateTimeMargin.Left, startPoint.Y + (float)fixedDateTimeMargin.Top);

					float x = p.X, y = p.Y;
					float maxHeight = Math.Max(dateText1Size.Height, timeText1Size.Height);

					if (drawOptions.IsDateVisible)
					{
						p.X = x;
						p.Y = y;
						graphics.DrawString(dateText1, dateFont, dateBrush, p);

						p.X = x;
						p.Y = y + maxHeight;
						graphics.DrawString(dateText2, dateFont, dateBrush, p);
					}
					p.X = x;
					if (drawOptions.IsTimeVisible)
					{
						p.X = x + dateText1Size.Width + space;
						p.Y = y;
						graphics.DrawString(timeText1, timeFont, timeBrush, p);

						p.X = x + dateText2Size.Width + space;
						p.Y = y + maxHeight;
						graphics.DrawString(timeText2, timeFont, timeBrush, p);
					}
				};

				actions.Add(action);
			}

			// Break callbacks are filtered, anchored and gated exactly like stop callbacks,
			// including the check on the stop-visibility flag.
			return actions.OfType<Action<System.Drawing.Graphics, Dictionary<Location, System.Drawing.Point>>>()
				.Select(a => new LocatedAction(settings.Location, (graphics, points) =>
				{
					if (!drawOptions.IsStopsVisible) return;
					a(graphics, points);
				})).OfType<object>().ToList();

		}


	}
}
