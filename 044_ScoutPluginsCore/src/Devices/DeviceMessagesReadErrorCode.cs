namespace Scout.Plugins.Core.Devices
{
    /// <summary>
    /// Implicit values run from 0 (Unknown) to 7 (Timeout) in declaration order. Add new codes at
    /// the end so existing numbers keep their meaning.
    /// </summary>
    public enum DeviceMessagesReadErrorCode : byte
    {
        //Произошла неизвестная ошибка на сервере.
        Unknown,
        //Ошибка в запросе.
        BadRequest,
        //Запрошенные данные отсутствуют.
        NotAvailable,
        //Внутренняя ошибка при парсинге.
        ProcessingError,
        //Сообщение об ошибке находится в поле Message
        Custom,
        //Запрос исчерпал максимальное количество попыток получения сообщения
        MaxNumberOfMessagesExeeded,
        //Запрос отменен пользовательм
        Canceled,
        /// <summary>
        /// Транспортный или физический уровень не отвечает на запросы
        /// или информации нет в кеше
        /// </summary>
        Timeout
    }
}
