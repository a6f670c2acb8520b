/*
 * Keeps a single rotated unit icon on a map layer and redraws it when the map changes or, on Win2D
 * maps, when the zoom changes. DrawIcon stores the icon's image, location and angle in a snapshot
 * and draws it through a drawer created for the current map. The snapshot survives map swaps, so
 * DrawLayer can put the icon back on the new map. Until ChangeMap gives a non-null map there is no
 * drawer, so an icon is only recorded, not shown. Clear detaches from the map and forgets the
 * icon, the drawer and the map.
 */
using System;
using System.Runtime.CompilerServices;
using Scout.Infrastructure.Client.Drawing;
using Scout.Infrastructure.Geo;
using Scout.Plugins.Map.Client.Drawing;
using Scout.Plugins.Map.Client.Layers;
using Scout.Plugins.Map.Client.Map;

namespace Scout.Explorer.Modules.Charts.Layer
{
    /// <summary>
    /// Класс, представляющий слой отображения значка тележки и угла её поворота.
    /// </summary>
    public sealed class ChartUnitIconLayer : ILayer
    {
        /// <summary>
        /// Immutable snapshot of the last icon. IconDrawing is the handle the drawer returned, and
        /// it is null when the icon was recorded while no drawer existed.
        /// </summary>
        private sealed class ChartDrawingObject
        {
            public readonly ImageInfo IconImageInfo;
            public readonly Location Location;
            public readonly short Angle;
            public readonly object IconDrawing;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public ChartDrawingObject(ImageInfo iconImageInfo, Location location, short angle, object iconDrawing)
            {
                IconImageInfo = iconImageInfo;
                Location = location;
                Angle = angle;
                IconDrawing = iconDrawing;
            }
        }

        /// <summary>
        /// Индекс отображения слоя.
        /// </summary>
        public int ZIndex
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => 99999;
        }

        private IMap _map;

        private IChartUnitIconDrawer _drawer;

        private ChartDrawingObject _drawingObject;

        /// <summary>
        /// Метод, позволяющий сменить карту.
        /// </summary>
        /// <param name="oldMap">Старая карта.</param>
        /// <param name="newMap">Новая карта.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ChangeMap(IMap oldMap, IMap newMap)
        {
            // The stored _map, not the oldMap argument, is the map that gets unsubscribed and
            // cleared here.
            var map = _map;

            if (map is not null)
            {
                map.RemoveHandlerZoomChanged(OnMapZoomChanged);
                // Erases the drawing from the old map but keeps the snapshot, so DrawLayer below
                // can redraw the same icon on the new map.
                ClearLayer();
                _drawer = null;
            }

            map = newMap;
            _map = map;

            if (map is not null)
            {
                map.AddHandlerZoomChanged(this, OnMapZoomChanged);
                _drawer = CreateDrawer(map, this);
                // Redraws any icon recorded earlier, including one set while no map was attached.
                DrawLayer();
            }
        }

        /// <summary>
        /// Метод, позволяющий нарисовать иконку.
        /// </summary>
        /// <param name="iconImageInfo">Информация об иконке.</param>
        /// <param name="location">Координаты расположения иконки.</param>
        /// <param name="angle">Угол поворота иконки в градусах.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DrawIcon(ImageInfo iconImageInfo, Location location, short angle)
        {
            // With no drawer this yields null, but the snapshot is still stored so the icon
            // appears once ChangeMap supplies a map.
            var iconDrawing = _drawer?.DrawIcon(iconImageInfo, location, angle);
            _drawingObject = new ChartDrawingObject(iconImageInfo, location, angle, iconDrawing);
        }

        /// <summary>
        /// Метод, позволяющий стереть иконку.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void EraseIcon()
        {
            if (_drawingObject is null)
            {
                return;
            }

            // The handle is null for an icon recorded without a drawer, and there is then nothing
            // on the map to remove.
            if (_drawingObject.IconDrawing is not null)
            {
                _drawer?.Erase(_drawingObject.IconDrawing);
            }

            _drawingObject = null;
        }

        /// <summary>
        /// Метод, позволяющий очистить слой с иконкой тележки.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Clear()
        {
            ClearLayer();

            _map?.RemoveHandlerZoomChanged(OnMapZoomChanged);

            _drawingObject = null;
            _drawer = null;
            _map = null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static IChartUnitIconDrawer CreateDrawer(IMap map, ILayer layer)
        {
            if (map is null)
            {
                return null;
            }

            // Only WPF maps are handled; a map that is not an IWpfMap makes this cast throw
            // InvalidCastException.
            return new WpfChartUnitIconDrawer((Plugins.Map.Client.Map.Wpf.IWpfMap)map, layer);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DrawLayer()
        {
            if (_drawer is null)
            {
                return;
            }

            if (_drawingObject is not null)
            {
                var iconDrawing = _drawer.DrawIcon(_drawingObject.IconImageInfo, _drawingObject.Location, _drawingObject.Angle);
                // A new snapshot is built because the fields are readonly. It carries the fresh
                // handle, so a later erase removes this drawing and not the earlier one.
                _drawingObject = new ChartDrawingObject(_drawingObject.IconImageInfo, _drawingObject.Location, _drawingObject.Angle, iconDrawing);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ClearLayer()
        {
            if (_drawer is null)
            {
                return;
            }

            // The erased handle stays in the snapshot until DrawLayer replaces it or the snapshot
            // is dropped.
            if (_drawingObject?.IconDrawing is not null)
            {
                _drawer?.Erase(_drawingObject.IconDrawing);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnMapZoomChanged(object sender, EventArgs e)
        {
            var map = _map;
            // Only Win2D maps are redrawn on zoom; for other graphic systems the icon is left as
            // it was drawn.
            if (map is null || map.GraphicSystemType != GraphicSystemType.Win2D)
            {
                return;
            }

            // Erasing before redrawing keeps the zoom refresh from leaving a second copy of the
            // icon on the map.
            ClearLayer();
            DrawLayer();
        }
    }
}
