// Stands in for GMap.NET's in-memory tile cache, which 023 clears. No tiles are kept here.
namespace GMap.NET.Internals
{
    public class MemoryCache
    {
        public void Clear()
        {
        }
    }
}
