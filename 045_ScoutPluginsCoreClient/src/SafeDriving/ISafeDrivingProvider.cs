/*
 * Provides the current safe-driving context through a Task for callers to await.
 */
using System.Threading.Tasks;

namespace Scout.Plugins.Core.Client.SafeDriving
{
    public interface ISafeDrivingProvider
    {
        Task<SafeDrivingContext> GetCurrentContext();
    }
}
