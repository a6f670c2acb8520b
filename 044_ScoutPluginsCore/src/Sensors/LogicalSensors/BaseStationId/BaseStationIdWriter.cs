using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.Sensors.LogicalSensors.BaseStationId
{
    /// <summary>
    /// Класс представляющий сериализатор пакета данных идентификатора базовой станции
    /// </summary>
    public class BaseStationIdWriter : ICustomWriter<BaseStationIdPackage>
    {
        /// <summary>
        /// Версия сериализатора.
        /// </summary>
        private const ushort Version = 0x01;

        /// <inheritdoc />
        public void Write(SerializationStream stream, BaseStationIdPackage package)
        {
            WriteToStream(stream, package);
        }

        /// <summary>
        /// Записать в поток сериализованный пакет идентификатора базовой станции
        /// </summary>
        /// <param name="stream">Поток в который производится запись.</param>
        /// <param name="package">Сериализуемый объект.</param>
        public static void WriteToStream(SerializationStream stream, BaseStationIdPackage package)
        {
            // The version must stay 0x01 to match BaseStationIdReader.
            stream.Write(Version);
            // The reader takes exactly three bytes here, so NetworkIdentifier must be three bytes
            // long or every later field is misread.
            stream.Write(package.NetworkIdentifier);
            stream.Write(package.LocalAreaCode);
            stream.Write(package.CellIdentifier);
        }

        /// <summary>
        /// Значение статического экземпляра.
        /// </summary>
        public static readonly BaseStationIdWriter Instance = new BaseStationIdWriter();
    }
}
