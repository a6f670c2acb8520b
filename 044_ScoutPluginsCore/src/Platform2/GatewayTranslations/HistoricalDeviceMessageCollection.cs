using System;
using Scout.Plugins.Core.Devices;

namespace Scout.Plugins.Core.Platform2.GatewayTranslations
{
    /// <summary>
    /// Объект запроса к Platform с данными об исторических сообщениях
    /// от устройств, привязанных к терминалу с указанным идентификатором <see cref="UnitId"/>.
    /// </summary>
    public class HistoricalDeviceMessageCollection
    {
        /// <summary>
        /// Идентификатор сессии трансляции.
        /// </summary>
        public int GatewayId { get; set; }

        /// <summary>
        /// Название трансляции.
        /// </summary>
        public string GatewayName { get; set; }

        /// <summary>
        /// Коллекция объектов <see cref="DeviceMessage"/>, содержащих данные об исторических сообщениях устройств.
        /// </summary>
        public DeviceMessage[] DeviceMessages { get; set; }

        /// <summary>
        /// Идентификатор терминала/юнита.
        /// </summary>
        public int UnitId { get; set; }

        /// <summary>
        /// Идентификатор трансляции.
        /// </summary>
        public Guid TranslationId { get; set; }

        /// <summary>
        /// Идентификатор трансляции домена.
        /// </summary>
        public int DomainTranslationId { get; set; }
    }
}
