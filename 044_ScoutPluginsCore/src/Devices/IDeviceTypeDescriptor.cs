namespace Scout.Plugins.Core.Devices
{
    /// <summary>
    /// Описание типа устройства
    /// </summary>
    public interface IDeviceTypeDescriptor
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
