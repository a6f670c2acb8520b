using System.Runtime.Serialization;
using Scout.Plugins.Core.Olap.DataSlicing;
using Scout.Plugins.Core.Olap.DataSlicing.Serialization.Obsolete;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.TrackMaxSpeed.Serialization.Obsolete
{
    /// <summary>
    /// из-за кривого описания сериализации в дополнение и наличии разных реализаций сохранения/чтения (5 шт.)
    /// версия во-первых, на случай добавления доп. версий (указ. вручную), во-вторых для защиты от случайного
    /// чтения другими реализациями сериализации (по умолчанию то сводится к миграции кода)
    /// </summary>
    public class TrackMaxSpeedSliceReader
    {
        /// <summary>
        /// Accepts only version 1; a null reader returns null instead of throwing.
        /// </summary>
        public TrackMaxSpeedSlice Read(OlapReader reader, SliceTimestamp sliceTimestamp)
        {
            if (reader == null)
            {
                return null;
            }

            var version = reader.ReadByte();
            // Records written with a different version number are refused here instead of being
            // read in the wrong layout.
            if (version != 1)
            {
                throw new SerializationException();
            }

            double? maxSpeedKmh = null;

            if (reader.ReadBoolean())
            {
                maxSpeedKmh = reader.ReadDouble();
            }

            return new TrackMaxSpeedSlice(maxSpeedKmh);
        }
    }
}
