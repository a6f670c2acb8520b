using Scout.Infrastructure.Repositories;
using Scout.Plugins.Core.ForwardGeocoding;

namespace Scout.Plugins.Core.Client.ForwardGeocoding
{
    /// <summary>
    /// Представляет репозиторий для доступа к API OpenStreetMap
    /// </summary>
    public interface IForwardGeofcodingRepository : IRepository
    {
        /// <summary>
        /// Ищет адреса по запросу пользователя.
        /// </summary>
        /// <param name="request">Запрос.</param>
        /// <returns>Адреса.</returns>
        ForwardGeocodingResponse Search(ForwardGeocodingRequest request);
    }
}
