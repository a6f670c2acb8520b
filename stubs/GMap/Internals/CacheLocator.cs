// Stands in for GMap.NET's CacheLocator: the folder of the tile cache, which 023 reads for the primary cache.
// It holds what is set and starts empty (nothing is cached here).
namespace GMap.NET.Internals
{
    public static class CacheLocator
    {
        public static string Location { get; set; }
    }
}
