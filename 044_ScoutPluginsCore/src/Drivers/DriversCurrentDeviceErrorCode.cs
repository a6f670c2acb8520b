namespace Scout.Plugins.Core.Drivers
{
    /// <summary>
    /// There is no Unknown member. DriverNotFound is 0, so an unset code reads as "driver not
    /// found".
    /// </summary>
    public enum DriversCurrentDeviceErrorCode : byte
    {
        /// <summary>
        /// Водитель с указанным идентификатором не найден
        /// </summary>
        DriverNotFound,
        /// <summary>
        /// Данные о текущем устройстве с которым работает водитель не найден 
        /// </summary>
        DriverNotCheckedIn,
        /// <summary>
        /// Устройство с которым работает водитель не лицензировано для работы с текущим типом юнитов
        /// </summary>
        UnitNotLicensed
    }
}
