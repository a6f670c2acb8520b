namespace Scout.Plugins.Core.Drivers
{
    /// <summary>
    /// Undefined is 0, so an unset class reads as "not specified". First to Third are 1 to 3.
    /// </summary>
    public enum DriverClass : byte
    {
        /// <summary>
        /// Не указано
        /// </summary>
        Undefined,

        /// <summary>
        /// 1-й класс
        /// </summary>
        First,

        /// <summary>
        /// 2-й класс
        /// </summary>
        Second,

        /// <summary>
        /// 3-й класс
        /// </summary>
        Third
    }
}
