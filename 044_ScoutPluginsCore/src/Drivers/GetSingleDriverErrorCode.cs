namespace Scout.Plugins.Core.Drivers
{
    /// <summary>
    /// Unknown is 0 and is the default. MultipleDriversAvailable, 5, reports a token that matches
    /// more than one driver.
    /// </summary>
    public enum GetSingleDriverErrorCode : byte
    {
        /// <summary>
        /// Неизвестная ошибка
        /// </summary> 
        Unknown,

        /// <summary>
        /// Ошибка в параметрах запроса
        /// </summary>
        BadRequest,

        /// <summary>
        /// Не передан токен водителя
        /// </summary>
        NoToken,

        /// <summary>
        /// По указанному токену не найден водитель
        /// </summary>
        NoDriver,

        /// <summary>
        /// Водитель не доступен для использования в текущей области видимости
        /// </summary>
        DriverNotAvailable,

        /// <summary>
        /// По указанному токену найден сразу несколько водителей
        /// </summary>
        MultipleDriversAvailable
    }
}
