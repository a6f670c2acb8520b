/*
 * Builds the WPF elements that draw a track on the map, puts them in one Canvas per track, and
 * adds that Canvas to a single map layer. The Render methods create lines, polygons, markers,
 * arrow signatures, stop signatures and break signatures. Most of these fill in their content
 * lazily in Loaded handlers and carry an Area or Location Tag. AddTrack flattens a
 * TrackDrawObject's element groups, stacks them by z-index, culls them against Map.GetViewArea and
 * hands the Canvas to the map. RefreshTrack and RedrawParking then work on that stored Canvas, so
 * they need AddTrack first. Visibility and colors are bound to track.DrawOptions, so changing
 * options updates elements already drawn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;
using Scout.Explorer.Modules.Tracks.Layer.Data;
using Scout.Infrastructure.Client.Converters;
using Scout.Infrastructure.Geo;
using Scout.Plugins.Core.Client.Tracks;
using Scout.Plugins.Map.Client.Drawing.Wpf;
using Scout.Plugins.Map.Client.Layers;
using Scout.Plugins.Map.Client.Map;
using Scout.Plugins.Map.Client.Map.Wpf;
using Telerik.Windows.Controls;
using Point = System.Windows.Point;

namespace Scout.Explorer.Modules.Tracks.Layer
{
	/// <summary>
	/// Map comes from WpfDrawerBase; every container this drawer creates goes to the one layer
	/// given in the constructor.
	/// </summary>
	internal class WpfTrackDrawer : WpfDrawerBase, ITrackDrawer
	{
		/// <summary>
		/// Target layer for every Canvas that AddTrack adds to the map.
		/// </summary>
		private readonly ILayer _layer;
		/// <summary>
		/// Created once and shared by every binding this class builds.
		/// </summary>
		private static readonly IValueConverter SolidBrushConverter = new ColorToSolidBrushConverter();
		private static readonly IValueConverter BooleanToVisibilityConverter = new Telerik.Windows.Controls.BooleanToVisibilityConverter();

		// ReSharper disable once PossibleNullReferenceException
		Scout.Plugins.Map.Client.Map.IMap ITrackDrawer.Map => Map;

		public WpfTrackDrawer(IWpfMap map, ILayer layer)
			: base(map)
		{
			_layer = layer;
		}

		/// <summary>
		/// Picks the border-color path from DrawOptions when isDark is set and the plain color path
		/// otherwise, then turns the color into a solid brush. DrawOptions is the binding source,
		/// so a color change there repaints the element.
		/// </summary>
		private static Binding GetColorBinding(TrackViewModel track, TrackColoringInfo coloring, bool isDark)
		{
			var path = isDark ? track.DrawOptions.GetBorderColorBindingPath(coloring) : track.DrawOptions.GetColorBindingPath(coloring);
			var converter = SolidBrushConverter;
			return new Binding(path) { Source = track.DrawOptions, Converter = converter };
		}

		/// <summary>
		/// One-way binding from a boolean on DrawOptions, named by visibilityPath, to Visibility.
		/// Callers pass IsTrackVisible, IsPointVisible, IsStopPointVisible, IsDateVisible or
		/// IsTimeSecondsVisible.
		/// </summary>
		private static Binding GetVisibilityBinding(TrackViewModel model, string visibilityPath)
		{
			return new Binding(visibilityPath) { Source = model.DrawOptions, Mode = BindingMode.OneWay, Converter = BooleanToVisibilityConverter };
		}

		/// <summary>
		/// Clears DrawedObject after removal, so a second call does nothing. DrawingContainer and
		/// HiddenObjects are left untouched.
		/// </summary>
		public void RemoveTrack(TrackDrawObject drawingObject)
		{
			if (drawingObject.DrawedObject != null)
			{
				Map.RemoveDrawingObject(drawingObject.DrawedObject);
			}

			drawingObject.DrawedObject = null;
		}

		/// <summary>
		/// Builds a new Canvas for the track, then sorts and culls its elements. Elements tagged
		/// with an Area stay if they intersect the view, and those tagged with a Location stay if
		/// the view contains them. Elements with any other Tag are always added.
		/// </summary>
		public TrackDrawObject AddTrack(TrackViewModel track, TrackDrawObject trackDrawingObject)
		{
			// Visibility of the whole track follows IsTrackVisible, on top of each child's own
			// binding.
			var drawingContainer = new Canvas();
			drawingContainer.SetBinding(UIElement.VisibilityProperty, GetVisibilityBinding(track, "IsTrackVisible"));

			// Read once. When it has no value, every element tagged with an Area or Location is
			// culled.
			var visibleArea = Map.GetViewArea();

			// создаем плоский список всех фигур 
			var frameworkElements = new List<FrameworkElement>(trackDrawingObject.ArrowSignatures.Count
				+ trackDrawingObject.Arrows.Count + trackDrawingObject.BreakSignatures.Count
				+ trackDrawingObject.Lines.Count + trackDrawingObject.ParkingSignatures.Count + trackDrawingObject.Markers.Count);

			// линии пути, самые внизу
			foreach (var mapObject in trackDrawingObject.Lines)
			{
				// Entries that are not FrameworkElements are skipped. The list capacity counts
				// parking groups rather than their inner objects, so it is only a starting size.
				var fe = mapObject as FrameworkElement;
				if (fe != null)
				{
					// Z-indexes 0 to 5 set the stacking: lines at the bottom, then arrows, arrow
					// signatures, break signatures, parking objects, and markers on top. Because
					// all of them share one Canvas, z-index decides overlap whatever the add
					// order.
					Panel.SetZIndex(fe, 0);
					frameworkElements.Add(fe);
				}
			}

			// стрелочки путеводители
			foreach (var mapObject in trackDrawingObject.Arrows)
			{
				var fe = mapObject as FrameworkElement;
				if (fe != null)
				{
					Panel.SetZIndex(fe, 1);
					frameworkElements.Add(fe);
				}
			}

			foreach (var mapObject in trackDrawingObject.ArrowSignatures)
			{
				var fe = mapObject as FrameworkElement;
				if (fe != null)
				{
					Panel.SetZIndex(fe, 2);
					frameworkElements.Add(fe);
				}
			}

			foreach (var mapObject in trackDrawingObject.BreakSignatures)
			{
				var fe = mapObject as FrameworkElement;
				if (fe != null)
				{
					Panel.SetZIndex(fe, 3);
					frameworkElements.Add(fe);
				}
			}

			foreach (var mapObjects in trackDrawingObject.ParkingSignatures)
			{
				// One parking signature contributes several elements (images, texts, panels), and
				// all of them share z-index 4.
				foreach (var mapObject in mapObjects.MapObjects)
				{
					var fe = mapObject as FrameworkElement;
					if (fe != null)
					{
						Panel.SetZIndex(fe, 4);
						frameworkElements.Add(fe);
					}
				}
			}

			foreach (var mapObject in trackDrawingObject.Markers)
			{
				var fe = mapObject as FrameworkElement;
				if (fe != null)
				{
					Panel.SetZIndex(fe, 5);
					frameworkElements.Add(fe);
				}
			}

			// Culled elements are kept here and stored on the draw object. They are not children
			// of the Canvas.
			var hiddenObjects = new List<object>();

			// фильтруем обнаруженные объекты
			foreach (var frameworkElement in frameworkElements)
			{
				// An Area tag, such as a polyline's OuterRect, keeps the element if any part of
				// the rectangle overlaps the view, even when most of it is off-screen.
				if (frameworkElement.Tag is Area)
				{
					if (!visibleArea.HasValue || !visibleArea.Value.IsIntersectsWith((Area)frameworkElement.Tag))
					{
						hiddenObjects.Add(frameworkElement);
						continue;
					}
				}

				// A Location tag is a single point, so a marker or signature is dropped as soon as
				// its anchor leaves the view.
				if (frameworkElement.Tag is Location)
				{
					if (!visibleArea.HasValue || !visibleArea.Value.Contains((Location)frameworkElement.Tag))
					{
						hiddenObjects.Add(frameworkElement);
						continue;
					}
				}

				// Loaded handlers from the Render methods run only once an element is in a loaded
				// tree, so culled elements do not build their content until a later refresh adds
				// them.
				drawingContainer.Children.Add(frameworkElement);
			}

			// RefreshTrack and RedrawParking look up this Canvas later; without it they return at
			// once.
			trackDrawingObject.DrawingContainer = drawingContainer;
			trackDrawingObject.HiddenObjects = hiddenObjects;
			// The handle returned by the map is what RemoveTrack and RedrawTrack later pass to
			// RemoveDrawingObject.
			trackDrawingObject.DrawedObject = Map.AddDrawingObject(drawingContainer, _layer);
			return trackDrawingObject;
		}

		/// <summary>
		/// Keeps the caller's TrackDrawObject instance and copies the six element lists from the
		/// new one into it. It detaches the old drawing from the map, then lets AddTrack build a
		/// fresh Canvas with new z-indexes and culling.
		/// </summary>
		public TrackDrawObject RedrawTrack(TrackViewModel track, TrackDrawObject trackDrawingObject, TrackDrawObject newTrackDrawingObject)
		{
			if (trackDrawingObject.DrawedObject != null)
			{
				Map.RemoveDrawingObject(trackDrawingObject.DrawedObject);
			}
			trackDrawingObject.Lines = newTrackDrawingObject.Lines;
			trackDrawingObject.Arrows = newTrackDrawingObject.Arrows;
			trackDrawingObject.ArrowSignatures = newTrackDrawingObject.ArrowSignatures;
			trackDrawingObject.BreakSignatures = newTrackDrawingObject.BreakSignatures;
			trackDrawingObject.ParkingSignatures = newTrackDrawingObject.ParkingSignatures;
			trackDrawingObject.Markers = newTrackDrawingObject.Markers;
			return AddTrack(track, trackDrawingObject);

		}

		public void RedrawTrackPreparing(TrackViewModel track, TrackDrawObject oldTrackDrawingObject)
		{
		}

		/// <summary>
		/// Re-culls the existing elements against the current view on the existing Canvas without
		/// rebuilding them. Z-indexes set by AddTrack stay on the elements, so none are set here.
		/// </summary>
		public void RefreshTrack(TrackViewModel track, TrackDrawObject trackDrawingObject)
		{
			var drawingContainer = trackDrawingObject.DrawingContainer as Canvas;
			if (drawingContainer == null)
			{
				return;
			}

			// When the view has no value, every Area- or Location-tagged element is removed from
			// the Canvas.
			var visibleArea = Map.GetViewArea();

			// создаем плоский список всех фигур 
			var frameworkElements = new List<FrameworkElement>(trackDrawingObject.ArrowSignatures.Count
				+ trackDrawingObject.Arrows.Count + trackDrawingObject.BreakSignatures.Count
				+ trackDrawingObject.Lines.Count + trackDrawingObject.ParkingSignatures.Count + trackDrawingObject.Markers.Count);

			// линии пути, самые внизу
			foreach (var mapObject in trackDrawingObject.Lines)
			{
				var fe = mapObject as FrameworkElement;
				if (fe != null)
				{
					frameworkElements.Add(fe);
				}
			}

			// стрелочки путеводители
			foreach (var mapObject in trackDrawingObject.Arrows)
			{
				var fe = mapObject as FrameworkElement;
				if (fe != null)
				{
					frameworkElements.Add(fe);
				}
			}

			foreach (var mapObject in trackDrawingObject.ArrowSignatures)
			{
				var fe = mapObject as FrameworkElement;
				if (fe != null)
				{
					frameworkElements.Add(fe);
				}
			}

			foreach (var mapObject in trackDrawingObject.BreakSignatures)
			{
				var fe = mapObject as FrameworkElement;
				if (fe != null)
				{
					frameworkElements.Add(fe);
				}
			}

			foreach (var mapObjects in trackDrawingObject.ParkingSignatures)
			{
				foreach (var mapObject in mapObjects.MapObjects)
				{
					var fe = mapObject as FrameworkElement;
					if (fe != null)
					{
						frameworkElements.Add(fe);
					}
				}
			}

			foreach (var mapObject in trackDrawingObject.Markers)
			{
				var fe = mapObject as FrameworkElement;
				if (fe != null)
				{
					frameworkElements.Add(fe);
				}
			}

			var hiddenObjects = new List<object>();

			// фильтруем обнаруженные объекты
			foreach (var frameworkElement in frameworkElements)
			{
				if (frameworkElement.Tag is Area)
				{
					if (!visibleArea.HasValue || !visibleArea.Value.IsIntersectsWith((Area)frameworkElement.Tag))
					{
						hiddenObjects.Add(frameworkElement);
						// Removing hides an element without discarding it. It stays in the track's
						// lists, so a later refresh can add it back.
						drawingContainer.Children.Remove(frameworkElement);
						continue;
					}
				}

				if (frameworkElement.Tag is Location)
				{
					if (!visibleArea.HasValue || !visibleArea.Value.Contains((Location)frameworkElement.Tag))
					{
						hiddenObjects.Add(frameworkElement);
						drawingContainer.Children.Remove(frameworkElement);
						continue;
					}
				}

				// An element already in this Canvas has it as its parent, and adding it again
				// would throw, so only elements that came back into view are added.
				if (!drawingContainer.Children.Contains(frameworkElement))
				{
					drawingContainer.Children.Add(frameworkElement);
				}
			}

			// Replaced on every refresh, so it lists only what is culled for the current view.
			trackDrawingObject.HiddenObjects = hiddenObjects;
		}

		/// <summary>
		/// Removing and re-adding moves each parking element to the end of Children. Among equal
		/// z-index 4 siblings, later children draw on top, which raises this parking above the
		/// others. It is added even if it was culled for the current view.
		/// </summary>
		public void RedrawParking(TrackViewModel track, TrackDrawObject trackDrawingObject, ParkingSignatureObject parkingObject)
		{
			var drawingContainer = trackDrawingObject.DrawingContainer as Canvas;
			if (drawingContainer == null)
			{
				return;
			}

			foreach (var mapObject in parkingObject.MapObjects)
			{
				var fe = mapObject as FrameworkElement;
				if (fe != null)
				{
					drawingContainer.Children.Remove(fe);
					drawingContainer.Children.Add(fe);
				}
			}
		}

		public void UpdateBinding()
		{
		}

		/// <summary>
		/// Returns one Polyline whose geometry and brush are set in Loaded. Its Tag, OuterRect, is
		/// what AddTrack and RefreshTrack test against the view.
		/// </summary>
		public List<object> RenderBoundPolyLine(TrackViewModel track, BoundLineInfo settings)
		{
			var line = new Polyline();
			line.Loaded += (s, e) =>
			{
				// Loaded fires again each time the element re-enters the tree, for example after
				// RefreshTrack re-adds it. Existing points mean the line is already built.
				if (line.Points != null && line.Points.Count > 0)
				{
					// хак - атрибуты не меняются, поэтому перерисовка не нужна
					return;
				}

				line.StrokeThickness = settings.StrokeThickness;
				var points = new List<Point>();
				var previous = new Point();
				// The first point is always kept, and a later point is dropped when it is within 1
				// of the last kept point on both axes. Example: (0,0), (0.5,0.3), (2,0) keeps
				// (0,0) and (2,0), because (2,0) is compared with (0,0). A run of tiny steps
				// therefore collapses until X or Y has moved by 1.
				for (var i = 0; i < settings.Points.Length; i++)
				{
					var point = settings.Points[i];
					if (i > 0)
					{
						if (Math.Abs(previous.X - point.X) < 1.0d && Math.Abs(previous.Y - point.Y) < 1.0d)
						{
							continue;
						}
					}

					points.Add(point);
					previous = point;
				}

				// Only the TopLeft corner radius is checked to choose round joins.
				if (settings.CornerRadius.TopLeft > 0)
				{
					line.StrokeLineJoin = PenLineJoin.Round;
				}

				line.Points = new PointCollection(points);
				if (settings.DashArray != null && settings.DashArray.Length > 0)
				{
					line.StrokeDashArray = new DoubleCollection(settings.DashArray);
				}

				line.SetBinding(UIElement.VisibilityProperty, GetVisibilityBinding(track, "IsTrackVisible"));
				// With StrokeColoring the stroke follows DrawOptions through a binding. Otherwise
				// it is a fixed brush, and dark lines use the border color derived by
				// TrackDrawOptions.GetBorderColor.
				if (settings.StrokeColoring != null)
				{
					line.SetBinding(System.Windows.Shapes.Shape.StrokeProperty, GetColorBinding(track, settings.StrokeColoring, settings.IsDark));
				}
				else
				{
					line.Stroke = settings.IsDark ? GetSolidBrush(TrackDrawOptions.GetBorderColor(settings.StrokeColor)) : GetSolidBrush(settings.StrokeColor);
				}
			};

			line.Tag = settings.OuterRect;
			return new List<object> { line };
		}

		/// <summary>
		/// The border brush is fixed at load, while the fill is bound through FillColoring and
		/// follows DrawOptions. NodeLocation as the Tag decides which culling test applies.
		/// </summary>
		public List<object> RenderBoundPolygon(TrackViewModel track, BoundPolygonInfo settings)
		{
			var polygon = new Polygon();
			polygon.Loaded += (s, e) =>
			{
				if (polygon.Points != null && polygon.Points.Count > 0)
				{
					// хак - атрибуты не меняются, поэтому перерисовка не нужна
					return;
				}

				polygon.Points = new PointCollection(settings.Points);
				polygon.StrokeThickness = settings.Border.StrokeThickness;
				polygon.Stroke = GetSolidBrush(settings.Border.Color);
				polygon.SetBinding(UIElement.VisibilityProperty, GetVisibilityBinding(track, "IsTrackVisible"));
				polygon.SetBinding(System.Windows.Shapes.Shape.FillProperty, GetColorBinding(track, settings.FillColoring, settings.FillIsDark));
			};

			polygon.Tag = settings.NodeLocation;
			return new List<object> { polygon };
		}

		public List<object> RenderMarker(TrackViewModel track, MarkerInfo settings)
		{
			// A null result from RenderBalloon gives an empty list, and null controls inside it
			// are skipped.
			var marker = RenderBalloon(settings.Marker);
			if (marker == null)
			{
				return new List<object>();
			}

			foreach (var control in marker)
			{
				if (control != null)
				{
					// This handler has no guard, so it re-applies the same binding and position
					// every time the control loads.
					control.Loaded += (s, e) =>
					{
						control.SetBinding(UIElement.VisibilityProperty, GetVisibilityBinding(track, "IsPointVisible"));
						Canvas.SetLeft(control, settings.Point.X);
						Canvas.SetTop(control, settings.Point.Y);
					};

					control.Tag = settings.Location;
				}
			}

			return new List<object>(marker);
		}

		/// <summary>
		/// Builds a bordered label with date, time and speed parts once, on first load; a non-null
		/// Child marks it as built. Which parts exist depends on the DrawOptions flags at that
		/// moment. Later flag changes only reach the date and seconds text through their visibility
		/// bindings.
		/// </summary>
		public List<object> RenderArrowSignature(TrackViewModel track, ArrowSignatureInfo settings)
		{
			var border = new Border();
			border.Loaded += (s, e) =>
			{
				if (border.Child != null)
				{
					// хак - атрибуты не меняются, поэтому перерисовка не нужна
					return;
				}

				// Fallback defaults are used only for the flags read here; the bindings below
				// still use track.DrawOptions as their source.
				var drawOptions = track.DrawOptions ?? new TrackDrawOptions();

				border.SetBinding(UIElement.VisibilityProperty, GetVisibilityBinding(track, "IsPointVisible"));
				border.CornerRadius = settings.Border.CornerRadius;
				border.Background = GetSolidBrush(settings.BackgroundColor);
				border.BorderThickness = new Thickness(settings.Border.StrokeThickness);
				border.Margin = settings.Margin;
				border.Padding = settings.Padding;
				border.SetBinding(Border.BorderBrushProperty, GetColorBinding(track, settings.Border.StrokeColoring, settings.Border.IsDark));

				var contentPanel = new StackPanel
				{
					Orientation = Orientation.Vertical
				};

				var textOuterPanel = new StackPanel
				{
					Orientation = Orientation.Horizontal
				};

				contentPanel.Children.Add(textOuterPanel);

				// Дата. Текст статичный, поэтому будем рендрить один раз при инициализации
				if (drawOptions.IsDateVisible)
				{
					var dateText = CreateTextBlock(settings.DateFont, settings.DateText);
					textOuterPanel.Children.Add(dateText);
					dateText.SetBinding(UIElement.VisibilityProperty, GetVisibilityBinding(track, "IsDateVisible"));

					if (drawOptions.IsTimeVisible || drawOptions.IsSpeedVisible)
					{
						// Right spacing is added only when time or speed follows the date on the
						// same line.
						dateText.Margin = new Thickness(0, 0, settings.SpaceBetweenTextPartsWidth, 0);
					}
				}

				if (drawOptions.IsTimeVisible)
				{
					// [сек]
					var timeText = CreateTextBlock(settings.TimeFont, settings.TimeText);
					var timeSecondsText = CreateTextBlock(settings.TimeFont, settings.TimeSecondsText);
					var timeTextOuterPanel = new StackPanel { Orientation = Orientation.Horizontal };
					timeTextOuterPanel.Children.Add(timeText);
					timeTextOuterPanel.Children.Add(timeSecondsText);
					timeSecondsText.SetBinding(UIElement.VisibilityProperty, GetVisibilityBinding(track, "IsTimeSecondsVisible"));

					textOuterPanel.Children.Add(timeTextOuterPanel);
					// When the date is also shown, speed moves to a second line, so the time needs
					// spacing only in the time-plus-speed case.
					if (drawOptions.IsSpeedVisible && !drawOptions.IsDateVisible)
					{
						timeTextOuterPanel.Margin = new Thickness(0, 0, settings.SpaceBetweenTextPartsWidth, 0);
					}
				}

				if (drawOptions.IsSpeedVisible)
				{
					// Скорость
					var speedText = CreateTextBlock(settings.SpeedFont, settings.SpeedText);
					// More than one child means both date and time are on the first line. Example:
					// date+time+speed puts speed below, while time+speed keeps everything on one
					// line.
					if (textOuterPanel.Children.Count > 1)
					{
						// если отображаются и дата, и время, скорость выводится второй строкой
						contentPanel.Children.Add(speedText);
					}
					else
					{
						// иначе скорость в той же строке
						textOuterPanel.Children.Add(speedText);
					}
				}

				border.Child = contentPanel;

				// Position is applied inside Loaded together with the content, at settings.Point
				// in canvas units.
				Canvas.SetLeft(border, settings.Point.X);
				Canvas.SetTop(border, settings.Point.Y);
			};

			border.Tag = settings.Location;
			return new List<object> { border };
		}

		/// <summary>
		/// Returns a flat list of elements stacked at one point: an optional sign image, the number
		/// text, and, when Panel has a value, a panel image, duration text and a date panel.
		/// Margins from settings separate them visually. All share z-index 4 in AddTrack, so list
		/// order decides which draws on top.
		/// </summary>
		public List<object> RenderStopSignature(TrackViewModel track, ParkingSignatureInfo settings)
		{
			var objects = new List<object>();
			if (settings.Sign.HasValue)
			{
				objects.Add(RenderImage(settings.Sign.Value));
			}

			objects.Add(CreateTextBlock(settings.NumberFont, settings.NumberText, settings.NumberMargin));
			// These flags are read when the date panel loads, not when this method runs.
			var options = track.DrawOptions ?? new TrackDrawOptions();
			if (settings.Panel.HasValue)
			{
				objects.Add(RenderImage(settings.Panel.Value));
				objects.Add(CreateTextBlock(settings.DurationFont, settings.DurationText, settings.DurationMargin));

				var datePanel = new StackPanel();
				objects.Add(datePanel);
				datePanel.Loaded += (s, e) =>
				{
					// A non-empty panel was built on an earlier load. Clear below therefore always
					// runs on an empty panel.
					if (datePanel.Children.Count > 0)
					{
						// хак - статичный текст не меняется
						return;
					}
					datePanel.Children.Clear();
					datePanel.Orientation = Orientation.Vertical;
					datePanel.Margin = settings.DateTimeMargin;
					var datePanelLineBegin = new StackPanel { Orientation = Orientation.Horizontal, VerticalAlignment = VerticalAlignment.Center };
					var datePanelLineEnd = new StackPanel { Orientation = Orientation.Horizontal, VerticalAlignment = VerticalAlignment.Center };
					datePanel.Children.Add(datePanelLineBegin);
					datePanel.Children.Add(datePanelLineEnd);
					// The begin values go on the first row and the end values on the second; each
					// row holds the date, then the time.
					if (options.IsDateVisible)
					{
						var beginDate = CreateTextBlock(settings.DateFont, settings.DateBeginText);
						datePanelLineBegin.Children.Add(beginDate);
						if (options.IsTimeVisible || options.IsSpeedVisible)
						{
							beginDate.Margin = new Thickness(0, 0, settings.SpaceBetweenDatePartsWidth, 0);
						}

						var endDate = CreateTextBlock(settings.DateFont, settings.DateEndText);
						datePanelLineEnd.Children.Add(endDate);
						if (options.IsTimeVisible || options.IsSpeedVisible)
						{
							endDate.Margin = new Thickness(0, 0, settings.SpaceBetweenDatePartsWidth, 0);
						}
					}

					if (options.IsTimeVisible)
					{
						var beginTime = CreateTextBlock(settings.TimeFont, settings.TimeBeginText);
						var beginTimePanel = new StackPanel { Orientation = Orientation.Horizontal };
						beginTimePanel.Children.Add(beginTime);
						datePanelLineBegin.Children.Add(beginTimePanel);

						var endTime = CreateTextBlock(settings.TimeFont, settings.TimeEndText);
						var endTimePanel = new StackPanel { Orientation = Orientation.Horizontal };
						endTimePanel.Children.Add(endTime);
						datePanelLineEnd.Children.Add(endTimePanel);
					}
				};
			}

			// Every element gets the same anchor, visibility binding and Location Tag, so the
			// whole signature is culled or shown together.
			foreach (var obj in objects)
			{
				var fe = obj as FrameworkElement;
				if (fe != null)
				{
					Canvas.SetLeft(fe, settings.Point.X);
					Canvas.SetTop(fe, settings.Point.Y);
					fe.SetBinding(UIElement.VisibilityProperty, GetVisibilityBinding(track, "IsStopPointVisible"));
					fe.Tag = settings.Location;
				}
			}
			return objects;
		}

		/// <summary>
		/// Same layout as a stop signature without the sign image and number: a panel image with
		/// its own margin, a title and duration panel, and a begin/end date panel. It is produced
		/// only when Panel has a value; otherwise the list is empty.
		/// </summary>
		public List<object> RenderBreakSignature(TrackViewModel track, BreakSignatureInfo settings)
		{
			var render = new List<object>();
			if (settings.Panel.HasValue)
			{
				var panel = RenderImage(settings.Panel.Value);
				panel.Margin = settings.PanelMargin;
				render.Add(panel);

				var titlePanel = new StackPanel();
				render.Add(titlePanel);
				titlePanel.Loaded += (s, e) =>
				{
					// The title texts do not change, so the first load builds them and later loads
					// return here.
					if (titlePanel.Children.Count > 0)
					{
						// хак - статичный текст не меняется
						return;
					}

					titlePanel.Children.Clear();
					titlePanel.Orientation = Orientation.Vertical;
					titlePanel.Margin = settings.TitleDurationMargin;

					var textTitle = CreateTextBlock(settings.TitleFont, settings.TitleText);
					titlePanel.Children.Add(textTitle);

					var textDuration = CreateTextBlock(settings.DurationFont, settings.DurationText);
					titlePanel.Children.Add(textDuration);
				};

				var datePanel = new StackPanel();
				render.Add(datePanel);
				datePanel.Loaded += (s, e) =>
				{
					if (datePanel.Children.Count > 0)
					{
						// хак - статичный текст не меняется
						return;
					}

					// Read inside Loaded, so the flags that apply are those current at first load.
					var options = track.DrawOptions ?? new TrackDrawOptions();

					datePanel.Children.Clear();
					datePanel.Orientation = Orientation.Vertical;
					datePanel.Margin = settings.DateTimeMargin;
					var datePanelLineBegin = new StackPanel { Orientation = Orientation.Horizontal, VerticalAlignment = VerticalAlignment.Center };
					var datePanelLineEnd = new StackPanel { Orientation = Orientation.Horizontal, VerticalAlignment = VerticalAlignment.Center };
					datePanel.Children.Add(datePanelLineBegin);
					datePanel.Children.Add(datePanelLineEnd);
					if (options.IsDateVisible)
					{
						var beginDate = CreateTextBlock(settings.DateFont, settings.DateBeginText);
						datePanelLineBegin.Children.Add(beginDate);
						if (options.IsTimeVisible || options.IsSpeedVisible)
						{
							beginDate.Margin = new Thickness(0, 0, settings.SpaceBetweenDatePartsWidth, 0);
						}

						var endDate = CreateTextBlock(settings.DateFont, settings.DateEndText);
						datePanelLineEnd.Children.Add(endDate);
						if (options.IsTimeVisible || options.IsSpeedVisible)
						{
							endDate.Margin = new Thickness(0, 0, settings.SpaceBetweenDatePartsWidth, 0);
						}
					}

					if (options.IsTimeVisible)
					{
						var beginTime = CreateTextBlock(settings.TimeFont, settings.TimeBeginText);
						var beginTimePanel = new StackPanel { Orientation = Orientation.Horizontal };
						beginTimePanel.Children.Add(beginTime);
						datePanelLineBegin.Children.Add(beginTimePanel);

						var endTime = CreateTextBlock(settings.TimeFont, settings.TimeEndText);
						var endTimePanel = new StackPanel { Orientation = Orientation.Horizontal };
						endTimePanel.Children.Add(endTime);
						datePanelLineEnd.Children.Add(endTimePanel);
					}
				};
			}

			// Every element shares the anchor point, the IsStopPointVisible binding and the
			// Location Tag used for culling.
			foreach (var obj in render)
			{
				var fe = obj as FrameworkElement;
				if (fe != null)
				{
					Canvas.SetLeft(fe, settings.Point.X);
					Canvas.SetTop(fe, settings.Point.Y);
					fe.SetBinding(UIElement.VisibilityProperty, GetVisibilityBinding(track, "IsStopPointVisible"));
					fe.Tag = settings.Location;
				}
			}
			return render;
		}
	}
}
