namespace Scout.Plugins.Core.Drivers
{
    /// <summary>
    /// A driver, plus the id of its authorization token if one exists.
    /// </summary>
    public class DriverInfo
    {
        /// <summary>
        /// Информация о водителе.
        /// </summary>
        public DriverDto Driver { get; set; }

        /// <summary>
        /// Идентификатор токена авторизации драйвера.
        /// </summary>
        public int? TokenId { get; set; }
    }
}
