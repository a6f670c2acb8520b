/*
 * Event data that carries one toolbar item, fixed at construction and exposed read-only through
 * Item.
 */
using System;
namespace Scout.Plugins.Map.Client.MapToolbar
{
    public class MapToolbarItemEventArgs : EventArgs
    {
        public MapToolbarItemEventArgs(IMapToolbarItem item)
        {
            _item = item;
        }

        private readonly IMapToolbarItem _item;
        public IMapToolbarItem Item
        {
            get
            {
                return _item;
            }
        }
    }
}
