/*
 * Holds the decoded statistics for one slice as three independent groups: movement, parking and
 * break. Each group is an optional initial point plus a list of points. The serializers read and
 * write the groups in exactly that order. Their delta-based encodings store each listed point's
 * total duration relative to its group's initial point.
 */
using System.Collections.Generic;
using Scout.Plugins.Core.Olap.DataSlicing;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.TrackPeriodStatistics
{
    public class TrackPeriodStatisticsSlice : ISliceData
    {
        public TrackPeriodStatisticsSlicePoint? InitialMovementPoint { get; private set; }
        public IReadOnlyList<TrackPeriodStatisticsSlicePoint> MovementPoints { get; private set; }

        public TrackPeriodStatisticsSlicePoint? InitialParkingPoint { get; private set; }
        public IReadOnlyList<TrackPeriodStatisticsSlicePoint> ParkingPoints { get; private set; }

        public TrackPeriodStatisticsSlicePoint? InitialBreakPoint { get; private set; }
        public IReadOnlyList<TrackPeriodStatisticsSlicePoint> BreakPoints { get; private set; }

        /// <summary>
        /// Stores the given references as they are, with no copy and no null check. The writers
        /// treat a null list like an empty one.
        /// </summary>
        public TrackPeriodStatisticsSlice(TrackPeriodStatisticsSlicePoint? initialMovementPoint, IReadOnlyList<TrackPeriodStatisticsSlicePoint> movementPoints, 
            TrackPeriodStatisticsSlicePoint? initialParkingPoint, IReadOnlyList<TrackPeriodStatisticsSlicePoint> parkingPoints,
            TrackPeriodStatisticsSlicePoint? initialBreakPoint, IReadOnlyList<TrackPeriodStatisticsSlicePoint> breakPoints)
        {
            InitialMovementPoint = initialMovementPoint;
            MovementPoints = movementPoints;

            InitialParkingPoint = initialParkingPoint;
            ParkingPoints = parkingPoints;

            InitialBreakPoint = initialBreakPoint;
            BreakPoints = breakPoints;
        }
    }
}
