using System;
using System.Runtime.Serialization;

namespace Scout.Plugins.Core.CoreTranslations.ScoutOpen2
{
    using Scout.Plugins.Core.Translations.Protocol.Configuration;

    /// <summary>
    /// Protocol settings of the ScoutOpen2 forwarding: the Scout3 settings the editor shows, plus
    /// the switch that keeps virtual sensors out of the forwarded data.
    /// </summary>
    [DataContract]
    public class ScoutOpen2TranslationProtocolConfiguration : IGatewayTranslationProtocolConfiguration, IEquatable<IGatewayTranslationProtocolConfiguration>
    {
        public ScoutOpen2TranslationProtocolConfiguration()
        {
            // As for Scout3: a fresh object never starts with a zero queue limit.
            this.MaxInternalQueueSize = DefaultMaxInternalQueueSize;
        }

        [DataMember(EmitDefaultValue = false)]
        public TimeSpan TranslationPeriod { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public int TranslationMaxBufferSize { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public bool IsExternalServers { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public int MaxInternalQueueSize { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public bool DisableSendingVirtualSensors { get; set; }

        public static readonly int DefaultMaxInternalQueueSize = 10000000;

        #region IEquatable

        public bool Equals(IGatewayTranslationProtocolConfiguration other)
        {
            if (ReferenceEquals(this, other))
            {
                return true;
            }

            var cfg = other as ScoutOpen2TranslationProtocolConfiguration;
            if (cfg == null)
            {
                return false;
            }

            return this.TranslationPeriod == cfg.TranslationPeriod &&
                   this.TranslationMaxBufferSize == cfg.TranslationMaxBufferSize &&
                   this.IsExternalServers == cfg.IsExternalServers &&
                   this.MaxInternalQueueSize == cfg.MaxInternalQueueSize &&
                   this.DisableSendingVirtualSensors == cfg.DisableSendingVirtualSensors;
        }

        #endregion IEquatable
    }
}
