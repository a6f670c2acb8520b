/*
 * Writes translation-task configuration and state objects in the layout
 * GatewayTranslationTaskReader reads back: operation byte, optional translation id and optional
 * GatewayTranslation for a configuration, and a plain translation id for a state. The public Write
 * overloads wrap each body in WriteNullableClass; the interface-typed overloads cast with as and
 * forward to them.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Translations;
using Scout.Plugins.Core.Translations.Serialization;

namespace Scout.Plugins.Core.TerminalGateway.Tasks.CoreTasks.Translations.Serialization
{
    public class GatewayTranslationTaskWriter : ICustomWriter<GatewayTranslationTaskConfiguration>, ICustomWriter<GatewayTranslationTaskStateConfiguration>, ICustomWriter<IGatewayTaskConfiguration>, ICustomWriter<IGatewayTaskStateConfiguration>
    {
        /// <summary>
        /// One GatewayTranslationWriter per task writer, reused for each embedded translation.
        /// </summary>
        private readonly GatewayTranslationWriter _translationWriter = new GatewayTranslationWriter();

        /// <summary>
        /// Сериализация параметров задачи на работу с трансляциями
        /// </summary>
        /// <param name="stream">Поток</param>
        /// <param name="data">Параметры</param>
        public void Write(SerializationStream stream, GatewayTranslationTaskConfiguration data)
        {
            stream.WriteNullableClass(data, WriteGatewayTranslationTaskConfiguration);
        }
        private void WriteGatewayTranslationTaskConfiguration(SerializationStream stream, GatewayTranslationTaskConfiguration data)
        {
            // The operation is narrowed to one byte, so only enum values from 0 to 255 round-trip.
            stream.Write((byte)data.Operation);
            stream.WriteNullable(data.TranslationId, stream.Write);
            stream.WriteNullableClass(data.Translation, WriteGatewayTranslation);
        }

        private void WriteGatewayTranslation(SerializationStream stream, GatewayTranslation translation)
        {
            CustomSerializer.Instance.Serialize(_translationWriter, stream, translation);
        }
        /// <summary>
        /// Сериализация параметров состояния задачи на работу с трансляциями
        /// </summary>
        /// <param name="stream">Поток</param>
        /// <param name="data">Парметры</param>
        public void Write(SerializationStream stream, GatewayTranslationTaskStateConfiguration data)
        {
            stream.WriteNullableClass(data, WriteGatewayTranslationCreationTaskStateConfiguration);
        }
        private void WriteGatewayTranslationCreationTaskStateConfiguration(SerializationStream stream, GatewayTranslationTaskStateConfiguration data)
        {
            // Written as a bare Guid with no presence flag, matching the plain ReadGuid in the
            // reader.
            stream.Write(data.TranslationId);
        }
        public void Write(SerializationStream stream, IGatewayTaskConfiguration data)
        {
            // Any configuration that is not a GatewayTranslationTaskConfiguration turns into null
            // here and is written like an absent configuration.
            Write(stream, data as GatewayTranslationTaskConfiguration);
        }
        public void Write(SerializationStream stream, IGatewayTaskStateConfiguration data)
        {
            // The same as-cast rule applies to state objects: only a
            // GatewayTranslationTaskStateConfiguration keeps its data.
            Write(stream, data as GatewayTranslationTaskStateConfiguration);
        }
    }
}
