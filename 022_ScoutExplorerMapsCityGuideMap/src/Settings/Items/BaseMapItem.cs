/*
 * Common base for map items, holding a name and an availability flag.
 */
namespace Scout.Explorer.Maps.CityGuideMap.Settings.Items
{
    public abstract class BaseMapItem
    {
        public string Name { get; set; }

        public bool IsAvailable { get; set; }
    }
}
