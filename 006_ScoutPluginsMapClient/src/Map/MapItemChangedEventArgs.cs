/*
 * Carries the map item affected by a change; the class does not derive from EventArgs.
 */
namespace Scout.Plugins.Map.Client.Map
{
    public class MapItemChangedEventArgs
    {
        public MapItemChangedEventArgs(IMapItem mapItem)
        {
            MapItem = mapItem;
        }

        public IMapItem MapItem { get; set; }
    }
}
