using System;
using System.Linq;

namespace Scout.Plugins.Core.Translations.Protocol.Configuration
{
    /// <summary>
    ///     Конфигурация протокола трансляции, настройки которого еще не были прочитаны из исходных данных
    /// </summary>
    public class RawGatewayTranslationProtocolConfiguration : IGatewayTranslationProtocolConfiguration, IEquatable<IGatewayTranslationProtocolConfiguration>
    {
        /// <summary>
        ///     Исходные данные
        /// </summary>
        public byte[] Data { get; set; }

        /// <summary>
        /// Only another raw configuration can be equal; a parsed configuration never equals a raw
        /// one, even with the same content.
        /// </summary>
        public bool Equals(IGatewayTranslationProtocolConfiguration other)
        {
            var rawOther = other as RawGatewayTranslationProtocolConfiguration;
            if (rawOther == null)
            {
                return false;
            }

            // When either array is null the two are equal only if both are null.
            if (Data == null || rawOther.Data == null)
            {
                return Data == rawOther.Data;
            }

            // Contents are compared byte by byte, not by reference.
            return Data.SequenceEqual(rawOther.Data);
        }
    }
}
