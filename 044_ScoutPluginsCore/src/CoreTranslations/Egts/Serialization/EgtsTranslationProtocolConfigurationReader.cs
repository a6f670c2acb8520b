/*
 * Reads an EGTS protocol configuration from a binary stream. Both Read methods pass
 * ReadConfiguration to ReadNullableClass. ReadConfiguration uses a leading version byte to choose
 * how many fields follow. Each newer version appends fields at the end, so every branch reads a
 * prefix of the same field sequence.
 */
namespace Scout.Plugins.Core.CoreTranslations.Egts.Serialization
{
    using System.Runtime.Serialization;

    using Scout.Infrastructure.Serialization;
    using Scout.Plugins.Core.Translations.Protocol.Configuration;
    using Scout.Plugins.Core.Translations.Protocol.Configuration.Serialization;

    internal class EgtsTranslationProtocolConfigurationReader :
        ICustomReader<EgtsTranslationProtocolConfiguration>, IGatewayTranslationProtocolConfigurationReader
    {
        #region IGatewayTranslationProtocolConfigurationReader

        /// <summary>
        /// Explicit implementation of the general reader interface. It follows the same path as the
        /// typed Read below, so both give identical results for the same bytes.
        /// </summary>
        IGatewayTranslationProtocolConfiguration ICustomReader<IGatewayTranslationProtocolConfiguration>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadConfiguration);
        }

        public EgtsTranslationProtocolConfiguration Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadConfiguration);
        }

        #endregion IGatewayTranslationProtocolConfigurationReader

        private static EgtsTranslationProtocolConfiguration ReadConfiguration(DeserializationStream stream)
        {
            // Version 3 adds the queue size, version 2 adds the dispatcher id, and version 1 has
            // only the period, buffer size and retry count.
            var version = stream.ReadByte();
            if (version == 3)
            {
                var tp = stream.ReadTimeSpan();
                var buffer = stream.ReadInt32();
                var repeat = stream.ReadByte();
                var dispatcher = stream.ReadNullable(stream.ReadUInt32);

                var maxInternalQueueSize = stream.ReadInt32();

                // The object initializer runs the parameterless constructor first, so any property
                // not assigned here keeps its constructor value.
                return new EgtsTranslationProtocolConfiguration
                            {
                                TranslationPeriod = tp,
                                TranslationMaxBufferSize = buffer,
                                RepeatTimes = repeat,
                                DispatcherId = dispatcher,
                                MaxInternalQueueSize = maxInternalQueueSize
                            };
            }
            if (version == 2)
            {
                var tp = stream.ReadTimeSpan();
                var buffer = stream.ReadInt32();
                var repeat = stream.ReadByte();
                var dispatcher = stream.ReadNullable(stream.ReadUInt32);

                // Version 2 has no queue size, so MaxInternalQueueSize stays at
                // DefaultMaxInternalQueueSize (10000000).
                return new EgtsTranslationProtocolConfiguration
                {
                    TranslationPeriod = tp,
                    TranslationMaxBufferSize = buffer,
                    RepeatTimes = repeat,
                    DispatcherId = dispatcher
                };
            }
            if (version == 1)
            {
                var tp = stream.ReadTimeSpan();
                var buffer = stream.ReadInt32();
                var repeat = stream.ReadByte();

                // Version 1 also lacks the dispatcher id, so it stays null. RepeatTimes is still
                // overwritten by the stored byte, replacing the constructor's 3.
                return new EgtsTranslationProtocolConfiguration
                {
                    TranslationPeriod = tp,
                    TranslationMaxBufferSize = buffer,
                    RepeatTimes = repeat
                };
            }
            // Any other version byte, for example 0 or 4, raises a SerializationException.
            throw new SerializationException();
        }
    }
}
