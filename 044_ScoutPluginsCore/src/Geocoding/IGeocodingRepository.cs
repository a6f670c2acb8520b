using Scout.Infrastructure.Repositories;

namespace Scout.Plugins.Core.Geocoding
{
    /// <summary>
    /// Each lookup has a single-point and a mass form. The GetAddressText variants return the
    /// address as text, while GetAddress and GetMassAddress return the structured response.
    /// </summary>
    public interface IGeocodingRepository : IRepository
    {
        /// <summary>
        /// Получить адрес
        /// </summary>
        /// <param name="request">Запрос для получения адреса</param>
        /// <returns>Ответ на запрос</returns>
        GeocodingAddressResponse GetAddress(GeocodingRequest request);

        /// <summary>
        /// Получить локативный адрес
        /// </summary>
        /// <param name="request">Запрос для получения адреса</param>
        /// <returns>Ответ на запрос</returns>
        GeocodingAddressTextResponse GetAddressText(GeocodingRequest request);

        /// <summary>
        /// Получить адреса по списку координат по набору точек
        /// </summary>
        /// <param name="request">Запрос для пакетного получения адреса</param>
        /// <returns>Ответ на запрос</returns>
        GeocodingAddressMassResponse GetMassAddress(GeocodingMassRequest request);

        /// <summary>
        /// Получить локативные адреса по списку координат по набору точек
        /// </summary>
        /// <param name="request">Запрос для пакетного получения адреса</param>
        /// <returns>Ответ на запрос</returns>
        GeocodingAddressTextMassResponse GetMassAddressText(GeocodingMassRequest request);
    }
}
