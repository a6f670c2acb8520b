/*
 * Draws units and unit groups on a GDI map. Each one's painting is wrapped in a Graphics callback
 * and registered as a drawing object on the layer given to the constructor. AddUnit and AddGroup
 * return the handle the map gives back, and RemoveUnit and RemoveGroup take that handle to delete
 * the object. The map comes from GdiDrawerBase; when it is null, the add methods return null and
 * register nothing.
 */
#region Using Directives

using System.Collections.Generic;
using System.Drawing;

using Scout.Explorer.Modules.Units.Layer.Data;
using Scout.Infrastructure.Client.Settings;
using Scout.Infrastructure.Geo;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Map.Client;
using Scout.Plugins.Map.Client.Drawing.Gdi;
using Scout.Plugins.Map.Client.Drawing;
using Scout.Plugins.Map.Client.Layers;
using Scout.Plugins.Map.Client.Map.Gdi;

#endregion

namespace Scout.Explorer.Modules.Units.Layer
{
    #region Using Directives

    using System;
    using System.Windows;
    using System.Windows.Media;

    using Scout.Infrastructure.Client.Settings;
    using Scout.Infrastructure.Geo;
    using Scout.Plugins.Core.Client.Units;
    using Scout.Plugins.Map.Client;
    using Scout.Plugins.Map.Client.Drawing;
    using Scout.Plugins.Map.Client.Drawing.Gdi;
    using Scout.Plugins.Map.Client.Layers;

    #endregion



    /// <summary>
    /// Implements IUnitDrawer on top of GdiDrawerBase, which supplies Map and the Render helpers
    /// that AddGroup uses.
    /// </summary>
    internal class GdiUnitDrawer : GdiDrawerBase, IUnitDrawer
    {
        #region Fields

        /// <summary>
        /// Every drawing object is registered under this layer, which is passed to each
        /// AddDrawingObject and AddAnimatedDrawingObject call.
        /// </summary>
        readonly ILayer _layer;

        #endregion

        #region Constructors

        public GdiUnitDrawer(IGdiMap map, ILayer layer)
            : base(map)
        {
            _layer = layer;
        }

        #endregion

        #region IUnitDrawer Members

        /// <summary>
        /// Returns null without touching the map when the map, the unit or its location is missing;
        /// otherwise returns the map's handle for the new drawing object.
        /// </summary>
        public object AddUnit(UnitInfo unitInfo)
        {
            if (Map == null)
                return null;

            if (unitInfo == null)
                return null;

            if (unitInfo.Location == null)
                return null;

            Action<Graphics> renderer = g =>
                {
                };

            // A unit with animation data becomes an animated drawing object and any other unit a
            // plain one; both use the same renderer and layer.
            if (unitInfo.Animation != null)
                return Map.AddAnimatedDrawingObject(renderer, _layer);
            
            return Map.AddDrawingObject(renderer, _layer);
        }

        /// <summary>
        /// Takes the handle returned by AddUnit.
        /// </summary>
        public void RemoveUnit(object drawingObject)
        {
            Map.RemoveDrawingObject(drawingObject);
        }

        public object AddGroup(GroupInfo group)
        {
            if (Map == null)
                return null;

            if (group == null)
                return null;

            // The copied text info is written back onto the group that was passed in, so the
            // caller's GroupInfo keeps the lowered margin: a top margin of 4 becomes 15.
            Location location = group.CenterLocation;

            // Move the text down to center the signature (since image renders in center of the row).
            group.Text = new BorderedTextInfo
                {
                    BackgroundColor = group.Text.BackgroundColor,
                    Border = group.Text.Border,
                    Font = group.Text.Font,
                    Margin =
                        new Thickness(
                            group.Text.Margin.Left, 
                            group.Text.Margin.Top + 11.0,
                            group.Text.Margin.Right, 
                            group.Text.Margin.Bottom),
                    Origin = group.Text.Origin,
                    Text = group.Text.Text,
                    Padding = group.Text.Padding
                };
            
            // The three renderers are built once, when the group is added, and the paint callback
            // below only replays them.
            var groupImage = RenderImage(group.GroupImage, location, null);
            var groupSignature = RenderBorderedText(group.Text, location, null);
            var groupPolygon = RenderPolygon(group.GroupPolygon);


            // Painting order sets the stacking: the polygon is drawn first, then the image, then
            // the signature, so the text ends up on top of both.
            Action<System.Drawing.Graphics> renderer = 
                g =>
                    {
                        groupPolygon.Invoke(g, null);
                        groupImage.Invoke(g, null);
                        groupSignature.Invoke(g, null);
                    };

            // Groups are registered as plain, non-animated drawing objects, and the returned
            // handle is what RemoveGroup expects.
            return Map.AddDrawingObject(renderer, _layer);
        }

        public void RemoveGroup(object drawingObject)
        {
            Map.RemoveDrawingObject(drawingObject);
        }

        public LayerDrawObject DrawUnits(IEnumerable<UnitInfo> unitDrawingObject, IEnumerable<GroupInfo> groupItems)
        {
            throw new System.NotImplementedException();
        }

        public LayerDrawObject PrepareRedrawUnits(LayerDrawObject unitDrawingObject)
        {
            throw new System.NotImplementedException();
        }

        public LayerDrawObject RedrawUnits(LayerDrawObject unitDrawingObject, IEnumerable<GroupInfo> groupItems)
        {
            throw new System.NotImplementedException();
        }

        public LayerDrawObject RefreshUnits(LayerDrawObject unitDrawingObject)
        {
            throw new System.NotImplementedException();
        }

        public LayerDrawObject RemoveUnits(LayerDrawObject unitDrawObject)
        {
            throw new System.NotImplementedException();
        }

        public LayerDrawObject AddUnit(LayerDrawObject unitDrawObject, UnitInfo unitInfo)
        {
            throw new System.NotImplementedException();
        }

        public LayerDrawObject RemoveUnit(LayerDrawObject unitDrawObject, int unitId)
        {
            throw new System.NotImplementedException();
        }

        public LayerDrawObject DrawInfobox(LayerDrawObject unitsDrawObject, UnitInfoboxItem infoboxItem)
        {
            throw new System.NotImplementedException();
        }

        public LayerDrawObject RemoveInfobox(LayerDrawObject unitDrawObject)
        {
            throw new System.NotImplementedException();
        }

        public LayerDrawObject RedrawUnit(LayerDrawObject unitDrawingObject, UnitInfo unitInfo)
        {
            throw new System.NotImplementedException();
        }

        #endregion
    }
}
