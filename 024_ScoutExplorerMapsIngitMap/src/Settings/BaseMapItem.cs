/*
 * Shared name and availability flag for file and atlas settings entries.
 */
namespace Scout.Explorer.Maps.IngitMap.Settings {
    public abstract class BaseMapItem {
        public string Name { get; set; }
        public bool IsAvailable { get; set; }
    }
}
