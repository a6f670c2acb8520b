/*
 * Holds the Scout3 translation protocol settings and compares two configurations by value across
 * all five settings. The settings are the translation period, the maximum buffer size, the
 * IsExternalServers and IsExtendedAckMode flags, and the internal queue limit.
 */
using System;
using System.Runtime.Serialization;

namespace Scout.Plugins.Core.CoreTranslations.Scout3
{
    using Scout.Plugins.Core.Translations.Protocol.Configuration;

    [DataContract]
    public class Scout3TranslationProtocolConfiguration : IGatewayTranslationProtocolConfiguration
    {
        /// <summary>
        /// Sets the queue limit to 10000000, so new instances start from that value rather than 0.
        /// This includes instances built by a reader that finds no stored limit.
        /// </summary>
        public Scout3TranslationProtocolConfiguration()
        {
            this.IsExtendedAckMode = false;
            this.MaxInternalQueueSize = DefaultMaxInternalQueueSize;
        }

        /// <summary>
        /// EmitDefaultValue = false makes a data-contract serializer skip a member that holds its
        /// type default, such as TimeSpan.Zero, 0 or false.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public TimeSpan TranslationPeriod { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public int TranslationMaxBufferSize { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public bool IsExternalServers { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public bool IsExtendedAckMode { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public int MaxInternalQueueSize { get; set; }

        public static readonly int DefaultMaxInternalQueueSize = 10000000;

        #region IEquatable

        /// <summary>
        /// Returns true only for another Scout3TranslationProtocolConfiguration whose five settings
        /// all match. A null argument or a different configuration type gives false.
        /// </summary>
        public bool Equals(IGatewayTranslationProtocolConfiguration other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            var cfg = other as Scout3TranslationProtocolConfiguration;
            if (cfg == null)
            {
                return false;
            }

            return this.TranslationPeriod == cfg.TranslationPeriod &&
                   this.TranslationMaxBufferSize == cfg.TranslationMaxBufferSize &&
                   this.IsExternalServers == cfg.IsExternalServers && this.IsExtendedAckMode == cfg.IsExtendedAckMode &&
                   this.MaxInternalQueueSize == cfg.MaxInternalQueueSize;
        }

        #endregion IEquatable
    }
}
