/*
 * Event data that reports a layer together with its new visibility flag; both are set at
 * construction and can be changed afterwards.
 */
using System;

namespace Scout.Plugins.Map.Client.Layers
{
    public class LayerStateEventArgs : EventArgs
    {
        public LayerStateEventArgs(ILayer layer, bool isVisible)
        {
            Layer = layer;
            IsVisible = isVisible;
        }

        public ILayer Layer { get; set; }
        public bool IsVisible { get; set; }
    }
}
