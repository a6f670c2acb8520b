namespace Scout.Plugins.Core.ForwardGeocoding
{
    /// <summary>
    /// None is 0, so an unset code means no error. EmptyRequestText and EmptyCountryCode cover
    /// empty request fields before any service call. BadRequest, Timeout, SerializationError,
    /// ConnectionFailure and UnknownError cover the service exchange.
    /// </summary>
    public enum ForwardGeocodingErrorCode : byte
    {
        /// <summary>
        /// Ошибок нет
        /// </summary>
        None,
        /// <summary>
        /// Не заполнено поле <see cref="ForwardGeocodingRequest.Text"/> запроса
        /// </summary>
        EmptyRequestText,
        /// <summary>
        /// Не заполнено поле <see cref="ForwardGeocodingRequest.CountryCode"/> запроса
        /// </summary>
        EmptyCountryCode,
        /// <summary>
        /// Ошибки в заполнении запроса к сервису
        /// </summary>
        BadRequest,
        /// <summary>
        /// Ошибка по таймауту при запросе на сервис
        /// </summary>
        Timeout,
        /// <summary>
        /// Ошибка при десериализации ответа
        /// </summary>
        SerializationError,
        /// <summary>
        /// Ошибка подключения к сервису
        /// </summary>
        ConnectionFailure,
        /// <summary>
        /// Неизвестная ошибка сервиса
        /// </summary>
        UnknownError
    }
}
