using System;

namespace Scout.Plugins.Core.Olap.Core.Tracks
{
    /// <summary>
    /// Тип моторных периодов в области построения
    /// </summary>
    [Serializable]
    public enum TrackMotorPeriodOlapType : byte
    {
        /// <summary>
        /// Unknown is 0. Every later member's byte value depends on its position in the list.
        /// </summary>
        Unknown,
        Movement,
        WorkloadMovement,
        TralMovement,
        Parking,
        IdleParking,
        WorkloadParking,
        Break,
        IdleMovement
    }
}
