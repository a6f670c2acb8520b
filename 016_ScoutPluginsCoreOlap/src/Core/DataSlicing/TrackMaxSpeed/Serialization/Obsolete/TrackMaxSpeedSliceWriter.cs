using Scout.Plugins.Core.Olap.DataSlicing;
using Scout.Plugins.Core.Olap.DataSlicing.Serialization.Obsolete;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.TrackMaxSpeed.Serialization.Obsolete
{
    /// <summary>
    /// из-за кривого описания сериализации в дополнение и наличии разных реализаций сохранения/чтения (5 шт.)
    /// версия во-первых, на случай добавления доп. версий (указ. вручную), во-вторых для защиты от случайного
    /// чтения другими реализациями сериализации (по умолчанию то сводится к миграции кода)
    /// </summary>
    public class TrackMaxSpeedSliceWriter
    {
        private const byte Version = 1;
        
        /// <summary>
        /// Always writes the version byte when a writer is given, even for a null slice.
        /// </summary>
        public void Write(OlapWriter writer, SliceTimestamp sliceTimestamp, TrackMaxSpeedSlice slice)
        {
            if (writer == null)
            {
                return;
            }

            writer.WriteByte(Version);

            // A null slice is stored the same way as a slice with no speed, so it reads back as a
            // slice with null speed, not as null.
            if (slice == null)
            {
                slice = new TrackMaxSpeedSlice(null);
            }

            writer.WriteBoolean(slice.MaxSpeedKmh.HasValue);
            if (slice.MaxSpeedKmh.HasValue)
            {
                writer.WriteDouble(slice.MaxSpeedKmh.Value);
            }
        }
    }
}
