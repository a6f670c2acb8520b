using System;

using Scout.Infrastructure;
using Scout.Plugins.Core.Client.Tracks.Customization;
using Scout.Plugins.Core.Client.Units;

namespace Scout.Plugins.Core.Client.Tracks
{
    /// <summary>
    /// Describes one track request: the unit, the requested period and optional customization
    /// settings.
    /// </summary>
    public class TrackRequestEventArgs : EventArgs
    {
        /// <summary>
        /// Запрашиваемый период
        /// </summary>
        public DateTimeRange Period { get; set; }

        /// <summary>
        /// Объект наблюдения
        /// </summary>
        public UnitViewModel Unit { get; set; }

        /// <summary>
        /// Параметры кастомизации трека
        /// </summary>
        public TrackCustomizationInfo Customization { get; set; }
    }
}
