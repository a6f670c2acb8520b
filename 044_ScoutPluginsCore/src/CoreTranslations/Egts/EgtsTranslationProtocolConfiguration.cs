
namespace Scout.Plugins.Core.CoreTranslations.Egts
{
    using System;
    using System.Runtime.Serialization;

    using Scout.Plugins.Core.Translations.Protocol.Configuration;

    /// <summary>
    /// Конфигурация инкрементального трансферта для ЭГТС-протокола
    /// </summary>
    [DataContract]
    public class EgtsTranslationProtocolConfiguration : IGatewayTranslationProtocolConfiguration, IEquatable<IGatewayTranslationProtocolConfiguration>
    {
        /// <summary>
        /// Конструктор по умолчанию
        /// </summary>
        public EgtsTranslationProtocolConfiguration()
        {
            // Defaults: three retries and a queue limit of ten million.
            this.RepeatTimes = 3;
            this.MaxInternalQueueSize = DefaultMaxInternalQueueSize;
            this.MaxMessagesInPack = DefaultMaxMessagesInPack;
            this.TryPutMoreMessagesInPack = DefaultTryPutMoreMessagesInPack;
        }

        /// <summary>
        /// Период трансферта
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public TimeSpan TranslationPeriod { get; set; }

        /// <summary>
        /// Maximum buffer size used during forwarding.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public int TranslationMaxBufferSize { get; set; }

        /// <summary>
        /// Кол-во попыток при неуспешной трансляции
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public byte RepeatTimes { get; set; }

        /// <summary>
        /// ID диспетчера EGTS
        /// </summary>
        public uint? DispatcherId { get; set; }

        /// <summary>
        /// Максимальный размер внутренней очереди трансляции
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public int MaxInternalQueueSize { get; set; }

        /// <summary>
        /// Default queue limit, which also stays in place when older binary versions are read.
        /// </summary>
        public static readonly int DefaultMaxInternalQueueSize = 10000000;

        /// <summary>
        /// Pack settings of the EGTS editor. The binary format (version 3) does not
        /// carry them, so data read from it keeps these defaults.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public int MaxMessagesInPack { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public bool TryPutMoreMessagesInPack { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public bool CloseConnectionOnEachPack { get; set; }

        /// <summary>
        /// One message a pack, as before the pack settings.
        /// </summary>
        public static readonly int DefaultMaxMessagesInPack = 1;

        public static readonly bool DefaultTryPutMoreMessagesInPack = false;

        #region IEquatable<IGatewayTranslationProtocolConfiguration>

        /// <summary>
        /// Compares period, buffer, retries, dispatcher and queue limit; two null DispatcherId
        /// values count as equal.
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

            var cfg = other as EgtsTranslationProtocolConfiguration;
            if (cfg == null)
            {
                return false;
            }
            return this.TranslationPeriod == cfg.TranslationPeriod && this.TranslationMaxBufferSize == cfg.TranslationMaxBufferSize
                   && this.RepeatTimes == cfg.RepeatTimes && this.DispatcherId == cfg.DispatcherId && this.MaxInternalQueueSize == cfg.MaxInternalQueueSize;
        }

        #endregion   
    }
}
