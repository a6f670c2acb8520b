/*
 * Pairs a map layer with the GDI+ callback that paints it, so drawing lists can sort and filter
 * callbacks by layer.
 */
using System;
using System.Drawing;

namespace Scout.Plugins.Map.Client.Layers.Gdi
{
    internal class GdiMapLayer
    {
        public ILayer Layer { get; set; }

        public Action<Graphics> DrawingMethod { get; set; }

        public GdiMapLayer(ILayer layer, Action<Graphics> drawingMethod)
        {
            Layer = layer;
            DrawingMethod = drawingMethod;
        }
    }
}
