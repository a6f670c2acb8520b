namespace Scout.Plugins.Core.DomainObjects
{
    /// <summary>
    /// OK is 1, not 0. An unset status reads as Unknown, so success must be checked as an explicit
    /// comparison with OK.
    /// </summary>
    public enum DomainObjectStatus : byte
    {
        /// <summary>
        /// Неизвестное состояние
        /// </summary>
        Unknown,

        /// <summary>
        /// Выполнено успешно
        /// </summary>
        OK,

        /// <summary>
        /// Бизнес ошибка
        /// </summary>
        CustomError,

        /// <summary>
        /// Объект не найден
        /// </summary>
        NotFound,

        /// <summary>
        /// Объект доступен для просмотра, но пользователю запрещено редактирование
        /// </summary>
        AccesDenied,

        /// <summary>
        /// Функционал запрошенного объекта не лицензирован
        /// </summary>
        NotLicensed
    }
}
