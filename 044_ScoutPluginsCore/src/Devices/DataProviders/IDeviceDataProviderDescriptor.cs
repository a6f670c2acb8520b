namespace Scout.Plugins.Core.Devices.DataProviders
{
    /// <summary>
    /// Описание провайдера данных с устрйоства
    /// </summary>
    public interface IDeviceDataProviderDescriptor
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
