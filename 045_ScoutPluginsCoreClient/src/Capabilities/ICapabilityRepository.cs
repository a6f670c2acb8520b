using Scout.Infrastructure.Repositories;
using Scout.Platform.Library;

namespace Scout.Plugins.Core.Client.Capabilities
{
    /// <summary>
    /// Репозиторий для получения способностей с сервера
    /// </summary>
    public interface ICapabilityRepository : IRepository
    {
        /// <summary>
        /// Returns all capabilities as one container; callers pick nested properties by type.
        /// </summary>
        PropertyContainer GetCapabilities();
    }
}
