using System;
using System.Collections.Generic;
using Scout.Plugins.Core;
using Scout.Plugins.Core.Devices;
using Scout.Plugins.Core.Devices.Description;

namespace Scout.Plugins.Core.Devices.Description
{
    /// <summary>
    /// Регистратор типов устройств
    /// </summary>
    public interface IDeviceTypeDescriptionRegistrar
    {
        /// <summary>
        /// Регистрация описания нового типа устройства
        /// </summary>
        /// <param name="deviceTypeId">Уникальное идентификатор типа устройства</param>
        /// <param name="descriptor">Описание типа устройства</param>
        void RegisterDescription(Guid deviceTypeId, IDeviceTypeDescriptor descriptor);

        /// <summary>
        /// Получение описания типа устройства
        /// </summary>
        /// <param name="deviceTypeId">Уникальный идентификатор типа устройства</param>
        /// <returns>Описание конфигурации</returns>
        IDeviceTypeDescriptor GetDescriptor(Guid deviceTypeId);

        /// <summary>
        /// Получения описания типов устройств
        /// </summary>
        IDictionary<Guid,IDeviceTypeDescriptor> GetAllDescriptors();

        /// <summary>
        /// Удаление описания типа устройства
        /// </summary>
        /// <param name="deviceTypeId">Уникальный идентификатор типа устройства</param>
        void UnregisterDescription(Guid deviceTypeId);
    }
}
