using System;
using Scout.Plugins.Core.Devices.DataProviders;

namespace Scout.Plugins.Core.Devices.Description
{
    /// <summary>
    /// Регистратор для провайдеров данных устройств
    /// </summary>
    public interface IDeviceDataProviderDescriptionRegistrar
    {
        /// <summary>
        /// Регистрация описания нового провайдера данных
        /// </summary>
        /// <param name="providerTypeId">Уникальное идентификатор типа провайдера данных</param>
        /// <param name="descriptor">Описание провайдера данных</param>
        void RegisterDescription(Guid providerTypeId, IDeviceDataProviderDescriptor descriptor);

        /// <summary>
        /// Удаление описания провайдера данных
        /// </summary>
        /// <param name="providerTypeId">Уникальный идентификатор провайдера данных</param>
        void UnregisterDescription(Guid providerTypeId);
    }
}
