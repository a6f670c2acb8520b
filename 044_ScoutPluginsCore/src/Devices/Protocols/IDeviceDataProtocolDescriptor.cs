namespace Scout.Plugins.Core.Devices.Protocols
{
    /// <summary>
    /// Описание протокола приема данных с устрйоства
    /// </summary>
    public interface IDeviceDataProtocolDescriptor
    {
        /// <summary>
        /// Внутреннее наименование
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Отображаемое имя
        /// </summary>
        string Title { get; }

        /// <summary>
        /// Описание
        /// </summary>
        string Description { get; }
    }
}
