using System;

namespace Scout.Plugins.Core.Olap.Core.Tracks
{
    /// <summary>
    /// Тип периодов трека в области построения
    /// </summary>
    [Serializable]
    public enum TrackPeriodOlapType : byte
    {
        /// <summary>
        /// Unknown is 0, and the remaining values follow declaration order.
        /// </summary>
        Unknown,
        Movement,
        Parking,
        Break
    }
}
