/*
 * Rebuilds translation-task objects from bytes: a configuration of an operation byte, an optional
 * translation id and an optional GatewayTranslation, and a state holding one translation id. Typed
 * and interface-typed Read methods all route through ReadNullableClass with the same two private
 * bodies, so callers get the same layout whichever interface they use. The field order must stay
 * in step with GatewayTranslationTaskWriter.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Translations;
using Scout.Plugins.Core.Translations.Serialization;

namespace Scout.Plugins.Core.TerminalGateway.Tasks.CoreTasks.Translations.Serialization
{
    public class GatewayTranslationTaskReader : ICustomReader<GatewayTranslationTaskConfiguration>, ICustomReader<GatewayTranslationTaskStateConfiguration>, ICustomReader<IGatewayTaskConfiguration>, ICustomReader<IGatewayTaskStateConfiguration>
    {
        /// <summary>
        /// Shared GatewayTranslationReader used for every embedded translation this instance reads.
        /// </summary>
        private readonly GatewayTranslationReader _translationReader = new GatewayTranslationReader();

        /// <summary>
        /// Десериализация параметров задачи на работу с трансляциями
        /// </summary>
        /// <param name="stream">Поток</param>
        GatewayTranslationTaskConfiguration ICustomReader<GatewayTranslationTaskConfiguration>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadConfiguration);
        }
        /// <summary>
        /// Десериализация параметров состония задачи на работу с трансляциями
        /// </summary>
        /// <param name="stream"></param>
        GatewayTranslationTaskStateConfiguration ICustomReader<GatewayTranslationTaskStateConfiguration>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadStateConfiguration);
        }
        private GatewayTranslationTaskConfiguration ReadConfiguration(DeserializationStream stream)
        {
            // Operation travels as one byte and is cast straight to GatewayTranslationOperation,
            // matching the byte narrowing in the writer.
            var taskType = (GatewayTranslationOperation)stream.ReadByte();
            var translationId = stream.ReadNullable(stream.ReadGuid);
            // The translation object follows the id and is read independently of it, so a
            // configuration can carry the id, the object, both or neither.
            var translation = stream.ReadNullableClass(ReadGatewayTranslation);

            return new GatewayTranslationTaskConfiguration
            {
                Operation = taskType,
                TranslationId = translationId,
                Translation = translation
            };
        }
        private GatewayTranslation ReadGatewayTranslation(DeserializationStream stream)
        {
            return CustomSerializer.Instance.Deserialize<GatewayTranslation>(_translationReader, stream);
        }
        private static GatewayTranslationTaskStateConfiguration ReadStateConfiguration(DeserializationStream stream)
        {
            // Unlike the configuration id, the state id is not optional: it is read as a plain
            // Guid with no presence check.
            var translationId = stream.ReadGuid();
            return new GatewayTranslationTaskStateConfiguration { TranslationId = translationId };
        }
        IGatewayTaskConfiguration ICustomReader<IGatewayTaskConfiguration>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadConfiguration);
        }
        IGatewayTaskStateConfiguration ICustomReader<IGatewayTaskStateConfiguration>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadStateConfiguration);
        }
    }
}
