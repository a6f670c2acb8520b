using System;

namespace Scout.Plugins.Core.Client.Tracks
{
    /// <summary>
    /// Информация об окрашивании трека
    /// </summary>
    public class TrackColoringInfo
    {
        /// <summary>
        /// The default has time DateTime.MinValue and colour index 0, the first palette entry.
        /// </summary>
        public TrackColoringInfo()
            :this(DateTime.MinValue, 0)
        {
        }

        /// <summary>
        /// Создает информацию об окрашивании трека
        /// </summary>
        /// <param name="changeColorTime">Время когда нужно сменить цвет</param>
        /// <param name="colorIndex">Индекс цвета</param>
        public TrackColoringInfo(DateTime changeColorTime, int colorIndex)
        {
            // ColorIndex can be set only here, while ChangeColorTime stays writable. The index is
            // not range checked; GetColor handles out-of-range values.
            ChangeColorTime = changeColorTime;
            ColorIndex = colorIndex;
        }

        /// <summary>
        /// Время когда нужно сменить цвет
        /// </summary>
        public DateTime ChangeColorTime { get; set; }

        /// <summary>
        /// Индекс цвета
        /// </summary>
        public int ColorIndex { get; private set; }
    }
}
