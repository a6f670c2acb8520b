// Stands in for GMap.NET's SQLite tile cache, of which 023 sets the folder. It keeps the folder and stores no tiles.
namespace GMap.NET.CacheProviders
{
    public class SQLitePureImageCache
    {
        public string CacheLocation { get; set; }
    }
}
