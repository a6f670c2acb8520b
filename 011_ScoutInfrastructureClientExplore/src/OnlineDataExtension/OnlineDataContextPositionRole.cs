namespace Scout.Infrastructure.Client.Explorer.OnlineDataExtension
{
    /// <summary>
    /// Numeric values are explicit so stored or transmitted roles keep their meaning if members are
    /// reordered.
    /// </summary>
    public enum OnlineDataContextPositionRole
    {
        /// <summary>
        /// Ничего не указано
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// Обозреватель данного объекта
        /// </summary>
        Reader = 1,
        /// <summary>
        /// Дежурный данного объекта
        /// </summary>
        Member = 2,
        /// <summary>
        /// Редактор данного объекта
        /// </summary>
        Editor = 3,
        /// <summary>
        /// Владелец данного объекта
        /// </summary>
        Owner = 4,
        /// <summary>
        /// Driver of this object
        /// </summary>
        Driver = 5,
        /// <summary>
        /// Conductor of this object
        /// </summary>
        Conductor = 6,
        /// <summary>
        /// Mechanic of this object
        /// </summary>
        Mechanic = 7,
        /// <summary>
        /// Dispatcher of this object
        /// </summary>
        Dispatcher = 8
    }
}
