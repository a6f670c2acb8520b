using System;
using Scout.Plugins.Core.Sensors.LogicalSensors.Dvr;

namespace Scout.Plugins.Core.Dvr
{
    /// <summary>
    /// Данные о файле видео с привязанными эвентами
    /// </summary>
    public class DvrMediaFileInfoMessageData
    {
        public DateTime Timestamp { get; set; }
        public string FileName { get; set; }
        public DvrMediaFileEvent[] Events { get; set; }
    }

    /// <summary>
    /// One event marked inside a recorded video file.
    /// </summary>
    public class DvrMediaFileEvent
    {
        /// <summary>
        /// GUID для отображения события на клиенте
        /// </summary>
        public Guid EventId { get; set; }

        /// <summary>
        /// тип вызвавший событие для отображения на клиенте
        /// </summary>
        public RecordReason EventType { get; set; }

        /// <summary>
        /// смещение народа записи в секундах. 0 - начало видеофайла
        /// </summary>
        public byte OffsetSeconds { get; set; }
    }
}
