// Stands in for GMap.NET's GMaps manager and its Singleton base, as 023 reaches them (GMaps.Instance,
// Singleton<GMaps>.Instance): the tile caches and the cancelling of tile caching. No tiles are fetched here.
using GMap.NET.CacheProviders;
using GMap.NET.Internals;

namespace GMap.NET
{
    public class Singleton<T> where T : new()
    {
        private static readonly T _instance = new T();

        public static T Instance
        {
            get { return _instance; }
        }
    }

    public class GMaps : Singleton<GMaps>
    {
        private readonly SQLitePureImageCache _primaryCache = new SQLitePureImageCache();
        private readonly MemoryCache _memoryCache = new MemoryCache();

        public SQLitePureImageCache PrimaryCache
        {
            get { return _primaryCache; }
        }

        public MemoryCache MemoryCache
        {
            get { return _memoryCache; }
        }

        // Nothing is being cached, so there is nothing to cancel.
        public void CancelTileCaching()
        {
        }
    }
}
