using System;
using System.Runtime.Serialization;
using Scout.Plugins.Core.Devices.DataProviders;
using Scout.Plugins.Core.Devices.Protocols;

namespace Scout.Plugins.Core.TerminalGateway.Ports
{
    /// <summary>
    /// Конфигурация порта
    /// </summary>
    [DataContractAttribute]
    public class GatewayPort
    {
        /// <summary>
        /// Получает или устанавливает идентификатор
        /// </summary>
        [DataMemberAttribute(EmitDefaultValue=false)]
        public Guid Id { get; set; }

        ///<summary>
        /// Получает или устанавливает тип источника данных
        ///</summary>
        [DataMemberAttribute(EmitDefaultValue = false)]
        public Guid DataSourceType { get; set; }

        /// <summary>
        /// Получает или устанавливает тип протокола
        /// </summary>
        [DataMemberAttribute(EmitDefaultValue = false)]
        public Guid ProtocolType { get; set; }

        /// <summary>
        /// Получает или устанавливает конфигурацию источника данных
        /// </summary>
        [DataMemberAttribute(EmitDefaultValue = false)]
        public IDeviceDataProviderConfiguration DataProviderConfiguration { get; set; }

        /// <summary>
        /// Получает или устанавливает конфигурацию протокола
        /// </summary>
        [DataMemberAttribute(EmitDefaultValue = false)]
        public IDeviceDataProtocolConfiguration DataProtocolConfiguration { get; set; }
    }
}
