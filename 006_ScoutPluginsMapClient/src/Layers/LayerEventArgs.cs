/*
 * Event data that carries the single layer an event concerns.
 */
using System;

namespace Scout.Plugins.Map.Client.Layers
{
    public class LayerEventArgs : EventArgs
    {
        public LayerEventArgs(ILayer layer)
        {
            Layer = layer;
        }

        public ILayer Layer { get; set; }
    }
}
