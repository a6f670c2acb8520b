using System;
using Scout.Plugins.Core.Devices.Protocols;

namespace Scout.Plugins.Core.Devices.Description
{
    /// <summary>
    /// Регистратор для протоколов приема данных с устройств
    /// </summary>
    public interface IDeviceDataProtocolDescriptionRegistrar
    {
        /// <summary>
        /// Регистрация описания нового протокола
        /// </summary>
        /// <param name="protocolId">Уникальный идентификатор протокола</param>
        /// <param name="descriptor">Описание протокола</param>
        void RegisterDescription(Guid protocolId, IDeviceDataProtocolDescriptor descriptor);

        /// <summary>
        /// Удаление описания протокола
        /// </summary>
        /// <param name="protocolId">Уникальный идентификатор протокола</param>
        void UnregisterDescription(Guid protocolId);
    }
}
