/*
 * Builds and maintains a WPF Canvas of unit and group visuals for one map layer. DrawUnits must
 * run first: it creates the LayerDrawObject, anchors its canvas at the north-west corner of the
 * current view area and registers it with the map. Every later public call takes that object and
 * adds or removes units and the infobox, or moves units and groups between its visible, hidden and
 * animated dictionaries as the view changes. Placed children get canvas-relative offsets, computed
 * as the item's screen point minus the anchor's current screen point (the base point). Animated
 * panels are not placed directly: their Tag holds the base point, and bindings through the nested
 * converters derive Canvas.Left and Canvas.Top from the animated location. A unit panel starts
 * empty and is filled when its Loaded event fires.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using Scout.Explorer.Modules.Units.Layer.Data;
using Scout.Infrastructure.Geo;
using Scout.Plugins.Map.Client.Animation;
using Scout.Plugins.Map.Client.Drawing;
using Scout.Plugins.Map.Client.Drawing.Wpf;
using Scout.Plugins.Map.Client.Layers;
using Scout.Plugins.Map.Client.Map;
using Scout.Plugins.Map.Client.Map.Wpf;
using ILayer=Scout.Plugins.Map.Client.Layers.ILayer;

namespace Scout.Explorer.Modules.Units.Layer
{
	// WPF codepath related operations only.
	internal class WpfUnitDrawer : WpfDrawerBase, IUnitDrawer
	{
		#region Private fields

		private readonly ILayer _layer;
		/// <summary>
		/// Single instances shared by the Canvas.Left and Canvas.Top bindings of every animated
		/// panel; they hold no per-panel state.
		/// </summary>
		private readonly CanvasLeftConverter _canvasLeftConverter;
		private readonly CanvasTopConverter _canvasTopConverter;
		/// <summary>
		/// Needs the map to project locations to screen points; it reads the base point from the
		/// Tag of the panel passed as converter parameter.
		/// </summary>
		private readonly LocationToScreenPointConverter _locationToScreenPointConverter;

		#endregion

		#region Ctor

		/// <summary>
		/// Unit drawer (WPF) class constructor.
		/// </summary>
		public WpfUnitDrawer(IWpfMap map, ILayer layer) : base(map)
		{
			_layer = layer;

			_locationToScreenPointConverter = new LocationToScreenPointConverter(map);
			_canvasLeftConverter = new CanvasLeftConverter();
			_canvasTopConverter = new CanvasTopConverter();
		}

		#endregion

		#region AddUnit, RemoveUnit

		/// <summary>
		/// Put new unit to provided layer drawing object.
		/// </summary>
		public LayerDrawObject AddUnit(LayerDrawObject layerDrawingObject, UnitInfo unitInfo)
		{
			// Shared convention of the public methods: a null layer object yields null, and a null
			// item returns the layer object unchanged.
			if (layerDrawingObject == null)
				return null;
			if (unitInfo == null)
				return layerDrawingObject;

			var drawObject = RenderUnit(unitInfo);
			if (drawObject == null)
				return layerDrawingObject;

			var viewArea = Map.GetViewArea();
			// The base point is the anchor's current screen position. Subtracting it gives canvas
			// offsets: a unit at screen (500,300) with the anchor at (100,50) is placed at Left
			// 400, Top 250.
			var basePoint = layerDrawingObject.DrawedLocation == null ? (Point?)null : Map.ToScreenCoordinates(layerDrawingObject.DrawedLocation.Value);
			var canvas = layerDrawingObject.DrawingContainer as Canvas;

			AddUnitToCanvas(layerDrawingObject, canvas, basePoint, viewArea, drawObject);

			return layerDrawingObject;
		}
		/// <summary>
		/// Puts the unit into exactly one of three dictionaries: animated, hidden (no location, no
		/// view area, or outside the view) or visible.
		/// </summary>
		private void AddUnitToCanvas(LayerDrawObject layerDrawingObject, Canvas canvas, Point? basePoint, Area? viewArea, UnitDrawObject item)
		{
			var panel = item.DrawingObject as FrameworkElement;

			// Animated panels go onto the canvas whatever the view area and are not positioned
			// here. Their Tag carries the base point for LocationToScreenPointConverter, and their
			// position comes from the bindings RenderUnitToPanel sets once the panel loads.
			if (item.Animation != null)
			{
				item.Located = true;
				layerDrawingObject.AnimatedUnits[item.Id] = item;

				if (panel != null)
					panel.Tag = basePoint;
				if (canvas != null && panel != null)
					canvas.Children.Add(panel);

				return;
			}
			
			// Hidden units are kept only in the dictionary, off the canvas. RedrawUnits and
			// RefreshUnits attach them once their location falls inside the view.
			if (viewArea == null || item.Location == null || !viewArea.Value.Contains(item.Location.Value))
			{
				item.Located = false;
				layerDrawingObject.HiddenUnits[item.Id] = item;
				return;
			}

			layerDrawingObject.VisibleUnits[item.Id] = item;
			var screenPoint = Map.ToScreenCoordinates(item.Location.Value);

			if (panel != null)
			{
				// If either point is unknown, the panel is still attached and marked Located, but
				// keeps its default canvas position.
				if (screenPoint != null && basePoint != null)
				{
					Canvas.SetLeft(panel, screenPoint.Value.X - basePoint.Value.X);
					Canvas.SetTop(panel, screenPoint.Value.Y - basePoint.Value.Y);
				}

				item.Located = true;
				if (canvas != null)
					canvas.Children.Add(panel);
			}
		}
		/// <summary>
		/// Groups are hidden when the view does not intersect their area. The area visual is
		/// attached as rendered, and only the signature panel is offset by the base point.
		/// </summary>
		private void AddGroupToCanvas(LayerDrawObject layerDrawingObject, Canvas canvas, Point? basePoint, Area? viewArea, GroupDrawObject item)
		{
			if (viewArea == null || !viewArea.Value.IsIntersectsWith(item.Area))
			{
				item.Located = false;
				layerDrawingObject.HiddenGroups[item.Id] = item;
				return;
			}
			layerDrawingObject.VisibleGroups[item.Id] = item;

			var areaPanel = item.AreaObject as FrameworkElement;
			if (areaPanel != null)
			{
				item.Located = true;
				if (canvas != null)
					canvas.Children.Add(areaPanel);
			}
			// SignatureLocation holds the group's CenterLocation, as set in RenderGroup.
			var screenPoint = Map.ToScreenCoordinates(item.SignatureLocation);

			var signaturePanel = item.SignatureObject as FrameworkElement;
			if (signaturePanel != null)
			{
				if (screenPoint != null && basePoint != null)
				{
					Canvas.SetLeft(signaturePanel, screenPoint.Value.X - basePoint.Value.X);
					Canvas.SetTop(signaturePanel, screenPoint.Value.Y - basePoint.Value.Y);
				}

				item.Located = true;
				if (canvas != null)
					canvas.Children.Add(signaturePanel);
			}
		}

		/// <summary>
		/// Remove unit from provided layer drawing object.
		/// </summary>
		public LayerDrawObject RemoveUnit(LayerDrawObject layerDrawingObject, int unitId)
		{
			if (layerDrawingObject == null)
				return null;

			// Searches visible, then hidden, then animated units and stops at the first match.
			// Hidden units have no panel on the canvas, so only their entry is dropped.
			UnitDrawObject drawObject;
			if (layerDrawingObject.VisibleUnits.TryGetValue(unitId, out drawObject))
			{
				layerDrawingObject.VisibleUnits.Remove(unitId);

				var panel = drawObject.DrawingObject as FrameworkElement;
				if (panel != null)
				{
					var canvas = layerDrawingObject.DrawingContainer as Canvas;
					if (canvas != null)
						canvas.Children.Remove(panel);
				}
				return layerDrawingObject;
			}

			if (layerDrawingObject.HiddenUnits.TryGetValue(unitId, out drawObject))
			{
				layerDrawingObject.HiddenUnits.Remove(unitId);
				return layerDrawingObject;
			}

			if (layerDrawingObject.AnimatedUnits.TryGetValue(unitId, out drawObject))
			{
				layerDrawingObject.AnimatedUnits.Remove(unitId);
				// Animated panels also lose their child visuals and position bindings, so the
				// converters stop driving a panel that is leaving the canvas.
				UnrenderUnit(drawObject);

				var panel = drawObject.DrawingObject as FrameworkElement;
				if (panel != null)
				{
					var canvas = layerDrawingObject.DrawingContainer as Canvas;
					if (canvas != null)
						canvas.Children.Remove(panel);
				}
			}
			return layerDrawingObject;
		}

		#endregion

		#region DrawInfobox, RemoveInfobox

		/// <summary>
		/// Draw unit infobox.
		/// </summary>
		public LayerDrawObject DrawInfobox(LayerDrawObject layerDrawingObject, UnitInfoboxItem infoboxItem)
		{
			if (layerDrawingObject == null)
				return null;
			if (infoboxItem == null)
				return layerDrawingObject;

			var viewArea = Map.GetViewArea();
			var basePoint = layerDrawingObject.DrawedLocation == null ? (Point?)null : Map.ToScreenCoordinates(layerDrawingObject.DrawedLocation.Value);
			var canvas = layerDrawingObject.DrawingContainer as Canvas;

			AddUnitInfoboxToCanvas(layerDrawingObject, canvas, basePoint, viewArea, infoboxItem);

			return layerDrawingObject;
		}
		/// <summary>
		/// item.Location is used directly as a screen-space point: its X and Y are offset by the
		/// base point with no map projection.
		/// </summary>
		private void AddUnitInfoboxToCanvas(LayerDrawObject layerDrawingObject, Canvas canvas, Point? basePoint, Area? viewArea, UnitInfoboxItem item)
		{
			// With no view area nothing is drawn, and any infobox already shown stays.
			if (viewArea == null)
				return;

			// Only one infobox is shown at a time, so the previous one is detached before the new
			// view is created.
			RemoveInfobox(layerDrawingObject);
			layerDrawingObject.VisibleInfobox = new UnitInfoBoxView() { Model = item.Infobox };
			var panel = (FrameworkElement) layerDrawingObject.VisibleInfobox;
			var itemLocation = item.Location;

			if (panel != null)
			{
				if (basePoint != null)
				{
					if (canvas != null)
						Panel.SetZIndex(panel, 99);

					// Centres the box over the point and leaves a 14-unit gap below it. For Width
					// 200, Height 80, point (400,300) and base (100,50): Left = 400-100-100 = 200,
					// Top = 300-50-80-14 = 156.
					Canvas.SetLeft(panel, itemLocation.X - basePoint.Value.X - panel.Width / 2);
					Canvas.SetTop(panel, itemLocation.Y - basePoint.Value.Y - panel.Height - 14);
				}

				if (canvas != null)
				{
					canvas.Children.Add(panel);
				}
			}
		}

		/// <summary>
		/// Remove unit infobox from provided layer drawing object.
		/// </summary>
		public LayerDrawObject RemoveInfobox(LayerDrawObject layerDrawingObject)
		{
			if (layerDrawingObject == null)
				return null;

			// Only detaches the panel from the canvas; VisibleInfobox itself is not changed here.
			var panel = layerDrawingObject.VisibleInfobox;
			if (panel != null)
			{
				var canvas = layerDrawingObject.DrawingContainer as Canvas;
				if (canvas != null)
					canvas.Children.Remove(panel);
			}
			return layerDrawingObject;
		}

		#endregion

		#region DrawUnits, PrepareRedrawUnits, RedrawUnits, RefreshUnits, RedrawUnit

		/// <summary>
		/// Draw a set of units in a drawing container.
		/// </summary>
		public LayerDrawObject DrawUnits(IEnumerable<UnitInfo> units, IEnumerable<GroupInfo> groups)
		{
			// Each call creates a fresh layer object and canvas. The returned object is what every
			// other public method expects.
			var drawObject = new LayerDrawObject();
			var container = new Canvas();
			drawObject.DrawingContainer = container;

			// Calculate canvas location
			var viewArea = Map.GetViewArea();
			// The view's north-west corner becomes DrawedLocation. Later calls project it again,
			// so offsets follow the map as it pans or zooms.
			var topLeftLocation = viewArea == null ? (Location?)null : new Location(viewArea.Value.NorthLatitude, viewArea.Value.WestLongitude);
			var topLeftPoint = topLeftLocation == null ? (Point?)null : Map.ToScreenCoordinates(topLeftLocation.Value);
			if (topLeftLocation != null)
				drawObject.DrawedLocation = topLeftLocation.Value;

			// Groups are added before units, so at equal z-index the unit panels render above the
			// group visuals.
			var canvas = drawObject.DrawingContainer as Canvas;

			// Groups
			foreach (var drawGroup in groups.Select(RenderGroup).Where(group => group != null).ToArray())
				AddGroupToCanvas(drawObject, canvas, topLeftPoint, viewArea, drawGroup);

			// Units
			var unitsToRender = units.Select(RenderUnit).Where(unit => unit != null).ToArray();
			foreach (var unitItem in unitsToRender)
				AddUnitToCanvas(drawObject, canvas, topLeftPoint, viewArea, unitItem);
			canvas.Tag = unitsToRender;

			// Add to map
			drawObject.DrawedObject = Map.AddDrawingObject(container, _layer, drawObject.DrawedLocation);

			return drawObject;
		}

		/// <summary>
		/// Clear all layer contents.
		/// </summary>
		public LayerDrawObject PrepareRedrawUnits(LayerDrawObject layerDrawingObject)
		{
			if (layerDrawingObject == null)
				return null;

			var canvas = layerDrawingObject.DrawingContainer as Canvas;
			if (canvas == null)
				return layerDrawingObject;

			// The canvas stays collapsed until RedrawUnits sets it visible again at its end, so
			// partial updates are never shown. Called on its own, it leaves the canvas collapsed.
			canvas.Visibility = Visibility.Collapsed;

			// Only groups are cleared, since RedrawUnits renders them again from the supplied
			// list. Unit dictionaries and unit panels stay as they are.
			foreach (var group in layerDrawingObject.VisibleGroups.ToArray())
			{
				var areaPanel = group.Value.AreaObject as FrameworkElement;
				if (areaPanel != null)
					canvas.Children.Remove(areaPanel);

				var signaturePanel = group.Value.SignatureObject as FrameworkElement;
				if (signaturePanel != null)
					canvas.Children.Remove(signaturePanel);
			}
			layerDrawingObject.VisibleGroups.Clear();
			layerDrawingObject.HiddenGroups.Clear();
			
			return layerDrawingObject;
		}
		/// <summary>
		/// Redraw units on the map.
		/// </summary>
		public LayerDrawObject RedrawUnits(LayerDrawObject layerDrawingObject, IEnumerable<GroupInfo> groups)
		{
			// Runs before the null check because it handles null itself. The early returns below
			// leave the canvas collapsed.
			PrepareRedrawUnits(layerDrawingObject);
			if (layerDrawingObject == null)
				return null;

			var canvas = layerDrawingObject.DrawingContainer as Canvas;
			if (canvas == null)
				return layerDrawingObject;

			var viewArea = Map.GetViewArea();
			if (viewArea == null)
				return layerDrawingObject;
			// Recomputed on each redraw, because a pan or zoom moves the anchor's screen point.
			var basePoint = layerDrawingObject.DrawedLocation == null ? (Point?)null : Map.ToScreenCoordinates(layerDrawingObject.DrawedLocation.Value);


			// Groups
			foreach (var drawGroup in groups.Select(RenderGroup).Where(group => group != null).ToArray())
				AddGroupToCanvas(layerDrawingObject, canvas, basePoint, viewArea, drawGroup);

			// Units
			var units = layerDrawingObject.VisibleUnits.ToArray();
			foreach (var unitPair in units)
			{
				var id = unitPair.Key;
				var unitDrawObject = unitPair.Value;
				var panel = unitDrawObject.DrawingObject as FrameworkElement;
				if (panel == null)
					continue;
				panel.Tag = basePoint;

				// A visible unit that left the view moves to hidden and is detached. If it now
				// carries an animation, its panel stays on the canvas, because animated panels are
				// positioned by bindings.
				if (unitDrawObject.Location == null || !viewArea.Value.Contains(unitDrawObject.Location.Value))
				{
					unitDrawObject.Located = false;
					layerDrawingObject.VisibleUnits.Remove(id);
					layerDrawingObject.HiddenUnits[id] = unitDrawObject;
					if (unitDrawObject.Animation != null)
						continue;
					canvas.Children.Remove(panel);
					continue;
				}

				var screenPoint = Map.ToScreenCoordinates(unitDrawObject.Location.Value);

				if (screenPoint != null && basePoint != null)
				{
					Canvas.SetLeft(panel, screenPoint.Value.X - basePoint.Value.X);
					Canvas.SetTop(panel, screenPoint.Value.Y - basePoint.Value.Y);
				}
				unitDrawObject.Located = true;
			}
			// Hidden units that entered the view are moved to visible, positioned against the new
			// base point and attached.
			var hiddenUnits = layerDrawingObject.HiddenUnits.ToArray();
			foreach (var unitPair in hiddenUnits)
			{
				var id = unitPair.Key;
				var unitDrawObject = unitPair.Value;
				var panel = unitDrawObject.DrawingObject as FrameworkElement;
				if (panel == null)
					continue;
				panel.Tag = basePoint;

				if (unitDrawObject.Location == null || !viewArea.Value.Contains(unitDrawObject.Location.Value))
				{
					unitDrawObject.Located = false;
					continue;
				}

				layerDrawingObject.HiddenUnits.Remove(id);
				layerDrawingObject.VisibleUnits[id] = unitDrawObject;

				var screenPoint = Map.ToScreenCoordinates(unitDrawObject.Location.Value);

				if (basePoint != null && screenPoint != null)
				{
					Canvas.SetLeft(panel, screenPoint.Value.X - basePoint.Value.X);
					Canvas.SetTop(panel, screenPoint.Value.Y - basePoint.Value.Y);
				}
				unitDrawObject.Located = true;
				canvas.Children.Add(panel);

			}
			// UpdateTarget forces the ScreenPoint binding to rerun LocationToScreenPointConverter
			// with the new Tag. The animated location itself may not have changed, so the binding
			// would not refresh on its own.
			var animatedUnits = layerDrawingObject.AnimatedUnits.ToArray();
			foreach (var unit in animatedUnits)
			{
				var panel = unit.Value.DrawingObject as FrameworkElement;
				if (panel == null)
					continue;
				panel.Tag = basePoint;
				var bing = panel.GetBindingExpression(AnimatedMapObject.ScreenPointProperty);
				if (bing != null)
					bing.UpdateTarget();
			}

			canvas.Visibility = Visibility.Visible;
			return layerDrawingObject;
		}
		/// <summary>
		/// Refresh units on the map.
		/// </summary>
		public LayerDrawObject RefreshUnits(LayerDrawObject layerDrawingObject)
		{
			if (layerDrawingObject == null)
				return null;

			var canvas = layerDrawingObject.DrawingContainer as Canvas;
			if (canvas == null)
				return layerDrawingObject;

			var viewArea = Map.GetViewArea();
			if (viewArea == null)
				return layerDrawingObject;

			// Computed lazily on first need, at most once per call.
			Point? curCanvasLocation = null;


			// Groups
			foreach (var group in layerDrawingObject.VisibleGroups.ToArray())
			{
				var id = group.Key;
				var groupDrawObject = group.Value;

				// Groups no longer intersecting the view are detached from the canvas and moved to
				// hidden.
				if (!viewArea.Value.IsIntersectsWith(groupDrawObject.Area))
				{
					var areaPanel = groupDrawObject.AreaObject as FrameworkElement;
					if (areaPanel != null)
						canvas.Children.Remove(areaPanel);

					var signaturePanel = groupDrawObject.SignatureObject as FrameworkElement;
					if (signaturePanel != null)
						canvas.Children.Remove(signaturePanel);

					layerDrawingObject.VisibleGroups.Remove(id);
					layerDrawingObject.HiddenGroups[id] = groupDrawObject;
					continue;
				}
			}
			foreach (var group in layerDrawingObject.HiddenGroups.ToArray())
			{
				var id = group.Key;
				var groupDrawObject = group.Value;

				if (!viewArea.Value.IsIntersectsWith(groupDrawObject.Area))
					continue;

				layerDrawingObject.HiddenGroups.Remove(id);
				layerDrawingObject.VisibleGroups[id] = groupDrawObject;

				// Groups hidden since AddGroupToCanvas were never positioned, so their polygon
				// points are built here. An area location at screen (300,200) with base (100,50)
				// becomes (200,150).
				if (!groupDrawObject.Located)
				{
					if (curCanvasLocation == null)
						curCanvasLocation = layerDrawingObject.DrawedLocation == null ? (Point?)null : Map.ToScreenCoordinates(layerDrawingObject.DrawedLocation.Value);

					// Area
					var areaPoly = groupDrawObject.AreaObject as System.Windows.Shapes.Polygon;
					// Without a base point the polygon stays detached and unlocated, so a later
					// pass can place it.
					if (areaPoly != null && curCanvasLocation != null)
					{
						var points = new PointCollection();
						foreach (var areaLocation in groupDrawObject.AreaLocations)
						{
							var areaPoint = Map.ToScreenCoordinates(areaLocation);
							if (areaPoint != null)
								points.Add(new Point(areaPoint.Value.X - curCanvasLocation.Value.X, areaPoint.Value.Y - curCanvasLocation.Value.Y));
						}
						areaPoly.Points = points;
						groupDrawObject.Located = true;
						canvas.Children.Add(areaPoly);
					}

					// Signature
					var signaturePanel = groupDrawObject.SignatureObject as FrameworkElement;
					if (signaturePanel != null)
					{
						var signaturePoint = Map.ToScreenCoordinates(groupDrawObject.SignatureLocation);
						if (signaturePoint != null && curCanvasLocation != null)
						{
							Canvas.SetLeft(signaturePanel, signaturePoint.Value.X - curCanvasLocation.Value.X);
							Canvas.SetTop(signaturePanel, signaturePoint.Value.Y - curCanvasLocation.Value.Y);
						}
						groupDrawObject.Located = true;
						canvas.Children.Add(signaturePanel);
					}

				}
				else
				{
					// Groups positioned earlier are reattached as they are, without recomputing
					// points.
					var areaPoly = groupDrawObject.AreaObject as System.Windows.Shapes.Polygon;
					if (areaPoly != null)
					{
						groupDrawObject.Located = true;
						canvas.Children.Add(areaPoly);
					}

					var signaturePanel = groupDrawObject.SignatureObject as FrameworkElement;
					if (signaturePanel != null)
					{
						groupDrawObject.Located = true;
						canvas.Children.Add(signaturePanel);
					}
				}
			}

			// Units
			foreach (var unit in layerDrawingObject.VisibleUnits.ToArray())
			{
				var id = unit.Key;
				var unitDrawObject = unit.Value;
				var panel = unitDrawObject.DrawingObject as FrameworkElement;
				if (panel == null)
					continue;

				if (curCanvasLocation == null)
					curCanvasLocation = layerDrawingObject.DrawedLocation == null ? (Point?)null : Map.ToScreenCoordinates(layerDrawingObject.DrawedLocation.Value);
				// Refreshes the base point in each panel's Tag, so animation conversions use the
				// current anchor.
				panel.Tag = curCanvasLocation;

				// Located stays true here, so a unit that comes back into view is reattached at
				// its earlier offset.
				if (unitDrawObject.Location == null || !viewArea.Value.Contains(unitDrawObject.Location.Value))
				{
					layerDrawingObject.VisibleUnits.Remove(id);
					layerDrawingObject.HiddenUnits[id] = unitDrawObject;
					canvas.Children.Remove(panel);
				}
			}
			foreach (var unit in layerDrawingObject.HiddenUnits.ToArray())
			{
				var id = unit.Key;
				var unitDrawObject = unit.Value;
				var panel = unitDrawObject.DrawingObject as FrameworkElement;

				if (panel == null)
					continue;
				panel.Tag = curCanvasLocation;

				if (unitDrawObject.Location == null || !viewArea.Value.Contains(unitDrawObject.Location.Value))
					continue;

				layerDrawingObject.HiddenUnits.Remove(id);
				layerDrawingObject.VisibleUnits[id] = unitDrawObject;

				// Only never-positioned units get a position; units already Located are re-added
				// at their earlier canvas offsets.
				if (!unitDrawObject.Located)
				{
					if (curCanvasLocation == null)
						curCanvasLocation = layerDrawingObject.DrawedLocation == null ? (Point?)null : Map.ToScreenCoordinates(layerDrawingObject.DrawedLocation.Value);
					var screenPoint = Map.ToScreenCoordinates(unitDrawObject.Location.Value);

					if (curCanvasLocation != null && screenPoint != null)
					{
						Canvas.SetLeft(panel, screenPoint.Value.X - curCanvasLocation.Value.X);
						Canvas.SetTop(panel, screenPoint.Value.Y - curCanvasLocation.Value.Y);
					}
					unitDrawObject.Located = true;
				}
				canvas.Children.Add(panel);

			}
			// Only the Tag is updated here. Unlike RedrawUnits, no binding update is forced.
			foreach (var unit in layerDrawingObject.AnimatedUnits.ToArray())
			{
				var panel = unit.Value.DrawingObject as FrameworkElement;
				if (panel == null)
					continue;
				if (curCanvasLocation == null)
					curCanvasLocation = layerDrawingObject.DrawedLocation == null ? (Point?)null : Map.ToScreenCoordinates(layerDrawingObject.DrawedLocation.Value);
				panel.Tag = curCanvasLocation;
			}
			return layerDrawingObject;
		}
		/// <summary>
		/// Redraw single unit on the map.
		/// </summary>
		public LayerDrawObject RedrawUnit(LayerDrawObject layerDrawObject, UnitInfo unitInfo)
		{
			if (layerDrawObject == null)
				return null;
			if (unitInfo == null)
				return layerDrawObject;

			UnitDrawObject unitRedrawObject;
			// Looks in animated, then visible, then hidden units and updates the match in place.
			// The entry is not moved between dictionaries even if its location or animation
			// changed.
			if (layerDrawObject.AnimatedUnits.TryGetValue(unitInfo.Id, out unitRedrawObject))
			{
				var updatedUnit = RerenderUnit(unitRedrawObject, unitInfo);
				layerDrawObject.AnimatedUnits[unitInfo.Id] = updatedUnit;
			}
			else if (layerDrawObject.VisibleUnits.TryGetValue(unitInfo.Id, out unitRedrawObject))
			{
				var updatedUnit = RerenderUnit(unitRedrawObject, unitInfo);
				layerDrawObject.VisibleUnits[unitInfo.Id] = updatedUnit;
			}
			else if (layerDrawObject.HiddenUnits.TryGetValue(unitInfo.Id, out unitRedrawObject))
			{
				var updatedUnit = RerenderUnit(unitRedrawObject, unitInfo);
				layerDrawObject.HiddenUnits[unitInfo.Id] = updatedUnit;
			}

			return layerDrawObject;
		}

		#endregion

		#region UnrenderUnit, RerenderUnit, RenderUnit, UnrenderPanel, RenderUnitToPanel, RenderGroup, RemoveUnits

		/// <summary>
		/// Delete drawn unit.
		/// </summary>
		private void UnrenderUnit(UnitDrawObject unitDrawObject)
		{
			if (unitDrawObject == null)
				return;
			var panel = unitDrawObject.DrawingObject as StackPanel;

			if (panel != null)
				UnrenderPanel(panel);
		}
		/// <summary>
		/// Renders Unit. Shares code with RedrawUnit.
		/// </summary>
		private UnitDrawObject RerenderUnit(UnitDrawObject unitDrawObject, UnitInfo unitInfo)
		{
			// Copies the new info into the existing draw object. If Loaded has not fired yet, the
			// pending Loaded handler renders from the updated UnitInfo.
			if (unitDrawObject == null || unitInfo == null)
				return null;

			unitDrawObject.UnitInfo = unitInfo;
			unitDrawObject.Animation = unitInfo.Animation;
			unitDrawObject.Location = unitInfo.Location;

			var panel = unitDrawObject.DrawingObject as StackPanel;

			// Passes applyAnimation false, so the position bindings created at load time are left
			// untouched.
			if (panel != null && unitDrawObject.IsLoaded)
				RenderUnitToPanel(panel, unitDrawObject, false);

			return unitDrawObject;
		}
		/// <summary>
		/// Renders Unit.
		/// </summary>
		private UnitDrawObject RenderUnit(UnitInfo unitInfo)
		{
			// I should bind to the panel control, since I can not bind to the element inside it, 
			// because unit graphics and signature parts may be actually added into the panel
			// asynchonously via Panel.Loaded event.

			var drawObject = new UnitDrawObject();

			// Left empty here. WPF can raise Loaded each time the panel enters the visual tree,
			// which is why RenderUnitToPanel clears the children first.
			var panel = new StackPanel() { Orientation = Orientation.Vertical };

			drawObject.DrawingObject = panel;
			drawObject.Location = unitInfo.Location;
			drawObject.Id = unitInfo.Id;
			drawObject.Animation = unitInfo.Animation;
			drawObject.UnitInfo = unitInfo;

			// The handler captures this draw object, so a later RerenderUnit changing its UnitInfo
			// is seen when Loaded fires.
			panel.Loaded += (s, e) => RenderUnitToPanel(panel, drawObject, true);

			if (unitInfo.Animation != null)
				unitInfo.Animation.SetTarget(panel, true);

			return drawObject;
		}
		/// <summary>
		/// Frees something from object.
		/// </summary>
		private void UnrenderPanel(StackPanel panel)
		{
			// Child 0 is the unit image. Its rotation binding is cleared before the transform is
			// dropped, so the transform stops following the panel's angle.
			if (panel.Children.Count > 0)
			{
				var img = panel.Children[0] as FrameworkElement;
				if (img != null)
				{
					var rot = img.RenderTransform as RotateTransform;
					if (rot != null)
						BindingOperations.ClearBinding(rot, RotateTransform.AngleProperty);
					img.RenderTransform = null;
				}
			}
			panel.Children.Clear();

			// Clearing these bindings stops the converters from moving the panel.
			BindingOperations.ClearBinding(panel, Canvas.LeftProperty);
			BindingOperations.ClearBinding(panel, Canvas.TopProperty);
			BindingOperations.ClearBinding(panel, AnimatedMapObject.ScreenPointProperty);
		}
		/// <summary>
		/// Do it asynchronously in Panel.Loaded event.
		/// </summary>
		private void RenderUnitToPanel(StackPanel panel, UnitDrawObject drawObject, bool applyAnimation)
		{
			// Set before the UnitInfo check, so RerenderUnit can render into this panel later even
			// if this call returns early.
			drawObject.IsLoaded = true;

			var unitInfo = drawObject.UnitInfo;
			if (unitInfo == null)
				return;

			// Same child cleanup as UnrenderPanel, but the panel's own position bindings are kept.
			if (panel.Children.Count > 0)
			{
				var img = panel.Children[0] as FrameworkElement;
				if (img != null)
				{
					var rot = img.RenderTransform as RotateTransform;
					if (rot != null)
						BindingOperations.ClearBinding(rot, RotateTransform.AngleProperty);
					img.RenderTransform = null;
				}
			}
			panel.Children.Clear();

			var graphics = RenderImage(unitInfo.UnitImage);
			// The image rotates about its centre, following the AnimatedMapObject.Angle value on
			// the panel.
			if (unitInfo.Animation != null && unitInfo.UseAnimationAngle)
			{
				// We are using angle property, and unit has image
				graphics.RenderTransformOrigin = new Point(0.5, 0.5);
				var graphicsRotation = new RotateTransform();
				graphics.RenderTransform = graphicsRotation;

				BindingOperations.SetBinding(graphicsRotation, RotateTransform.AngleProperty,
					new Binding()
					{
						Path = new PropertyPath(AnimatedMapObject.AngleProperty),
						Source = panel
					});
			}
			panel.Children.Add(graphics);

			// The image margin is moved onto the panel so the children line up. With a signature,
			// the smaller left margin becomes the panel's. Image -16 and text -40 give text 0,
			// image 24, panel -40; image -40 and text -16 give text 24, panel -40.
			var graphicsMargLeft = graphics.Margin.Left;
			var graphicsMargTop = graphics.Margin.Top;
			graphics.Margin = new Thickness(0);

			if (unitInfo.Signature != null)
			{
				var text = RenderBorderedText(unitInfo.Signature.Value.Text);
				var textMargLeft = text.Margin.Left;
				var textMargTop = text.Margin.Top;

				if (graphicsMargLeft < textMargLeft)
				{
					text.Margin = new Thickness(textMargLeft - graphicsMargLeft, textMargTop, 0, 0);
				}
				else
				{
					text.Margin = new Thickness(0, textMargTop, 0, 0);
					graphics.Margin = new Thickness(graphicsMargLeft - textMargLeft, 0, 0, 0);
					graphicsMargLeft = textMargLeft;
				}

				panel.Children.Add(text);

				if (unitInfo.Signature.Value.StatusImage != null)
				{
					var smallStatusIcon = RenderImage(unitInfo.Signature.Value.StatusImage.Value);
					// Shifted by the panel's left margin so the icon keeps the same offset it
					// would have without the panel margin.
					smallStatusIcon.Margin = new Thickness(smallStatusIcon.Margin.Left - graphicsMargLeft, smallStatusIcon.Margin.Top,
						smallStatusIcon.Margin.Right, smallStatusIcon.Margin.Bottom);

					panel.Children.Add(smallStatusIcon);
				}
			}

			// Only the image's top margin feeds the panel; the text keeps its own top margin
			// inside the stack.
			panel.Margin = new Thickness(graphicsMargLeft, graphicsMargTop, 0, 0);

			// Selected units are raised above the other panels. Clearing the value returns the
			// rest to the default z-index.
			if (unitInfo.IsSelected)
				Panel.SetZIndex(panel, 1);
			else
				panel.ClearValue(Panel.ZIndexProperty);

			// Binding chain: animated Location, then converter to canvas-relative ScreenPoint,
			// then X to Canvas.Left and Y to Canvas.Top. It is set only on the Loaded path, not
			// from RerenderUnit.
			if (applyAnimation && unitInfo.Animation != null)
			{
				panel.SetBinding(AnimatedMapObject.ScreenPointProperty,
					new Binding()
					{
						Path =
							new PropertyPath(AnimatedMapObject.LocationProperty),
						Source = panel,
						Converter = _locationToScreenPointConverter,
						ConverterParameter = panel
					});
				panel.SetBinding(Canvas.LeftProperty,
					new Binding()
					{
						Path = new PropertyPath(AnimatedMapObject.ScreenPointProperty),
						Source = panel,
						Converter = _canvasLeftConverter
					});
				panel.SetBinding(Canvas.TopProperty,
					new Binding()
					{
						Path = new PropertyPath(AnimatedMapObject.ScreenPointProperty),
						Source = panel,
						Converter = _canvasTopConverter
					});
			}
		}

		/// <summary>
		/// Renders group.
		/// </summary>
		public GroupDrawObject RenderGroup(GroupInfo group)
		{
			// Builds the group's area polygon plus a vertical signature panel with the icon above
			// a left-aligned text.
			var areaPanel = RenderPolygon(group.GroupPolygon);

			var signaturePanel = new StackPanel()
			{
				Orientation = Orientation.Vertical
			};
			var icon = RenderImage(group.GroupImage);
			// Text settings are copied into a new BorderedTextInfo with a rebuilt Thickness before
			// rendering.
			var text = new BorderedTextInfo()
			{
				BackgroundColor = group.Text.BackgroundColor,
				Border = group.Text.Border,
				Font = group.Text.Font,
				Margin = new Thickness(group.Text.Margin.Left, group.Text.Margin.Top, group.Text.Margin.Right, group.Text.Margin.Bottom),
				Text = group.Text.Text,
				Origin = group.Text.Origin,
				Padding = group.Text.Padding
			};
			var marginText = RenderBorderedText(text);
			marginText.HorizontalAlignment = HorizontalAlignment.Left;

			signaturePanel.Children.Add(icon);
			signaturePanel.Children.Add(marginText);

			return new GroupDrawObject()
			{
				Id = group.Id,
				AreaObject = areaPanel,
				SignatureObject = signaturePanel,
				Area = group.Area,
				AreaLocations = group.AreaLocations,
				SignatureLocation = group.CenterLocation
			};
		}

		/// <summary>
		/// Remove all units from the map.
		/// </summary>
		public LayerDrawObject RemoveUnits(LayerDrawObject unitsDrawObject)
		{
			if (unitsDrawObject == null)
				return null;

			// Animated panels are unrendered first to drop their bindings, then the canvas is
			// emptied and its container removed from the map. VisibleGroups and HiddenGroups are
			// not cleared here.
			foreach (var unit in unitsDrawObject.AnimatedUnits.ToArray())
				UnrenderUnit(unit.Value);
				
			var canvas = unitsDrawObject.DrawingContainer as Canvas;
			if (canvas != null)
				canvas.Children.Clear();

			Map.RemoveDrawingObject(unitsDrawObject.DrawedObject);
			unitsDrawObject.DrawedObject = null;
			unitsDrawObject.DrawingContainer = null;

			unitsDrawObject.AnimatedUnits.Clear();
			unitsDrawObject.VisibleUnits.Clear();
			unitsDrawObject.HiddenUnits.Clear();

			return unitsDrawObject;
		}

		#endregion

		#region LocationToScreenPointConverter

		/// <summary>
		/// Turns an animated Location into a point relative to the canvas anchor, using the base
		/// point stored in the parameter panel's Tag.
		/// </summary>
		private class LocationToScreenPointConverter : IValueConverter
		{
			private readonly IMap _map;

			public LocationToScreenPointConverter(IMap map)
			{
				_map = map;
			}

			public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
			{
				// Returns null for a non-Location value or a missing panel, and (0,0) when either
				// point cannot be computed.
				if (!(value is Location))
					return null;

				var location = (Location)value;
				var parameterPanel = parameter as FrameworkElement;
				if (parameterPanel == null)
					return null;
				var basePoint = parameterPanel.Tag as Point?;
				var screenPoint = _map.ToScreenCoordinates(location);

				if (basePoint == null || screenPoint == null)
					return new Point();

				return new Point(screenPoint.Value.X - basePoint.Value.X, screenPoint.Value.Y - basePoint.Value.Y);
			}

			public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
			{
				throw new NotSupportedException();
			}
		}

		#endregion

		#region CanvasLeftConverter

		/// <summary>
		/// Takes X of the ScreenPoint as Canvas.Left.
		/// </summary>
		private class CanvasLeftConverter : IValueConverter
		{
			public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
			{
				return ((Point)value).X;
			}

			public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
			{
				// Conversion back is not supported, so these bindings only run from source to
				// target.
				throw new NotSupportedException();
			}
		}

		#endregion

		#region CanvasTopConverter

		/// <summary>
		/// Takes Y of the ScreenPoint as Canvas.Top.
		/// </summary>
		private class CanvasTopConverter : IValueConverter
		{
			public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
			{
				return ((Point)value).Y;
			}

			public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
			{
				throw new NotSupportedException();
			}
		}

		#endregion
	}
}
