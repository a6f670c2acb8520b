/*
 * Contract for a cache that can be filled and cleared, each call returning a bool.
 */
namespace Scout.Plugins.Core.Caching
{
    public interface ICache
    {
        bool FillCache();
        bool Clear();
    }
}
