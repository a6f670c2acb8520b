/*
 * Holds the four motor-statistics series that the slice writers and readers encode in this order:
 * motor on, motor idle, workload, additional consumption.
 */
using System.Collections.Generic;

using Scout.Plugins.Core.Olap.DataSlicing;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.TrackMotorStatistics {
    /// <summary>
    /// Each series pairs an optional initial point, whose total duration is the base for the
    /// ordinary layout's durations, with a list of points.
    /// </summary>
    public class TrackMotorStatisticsSlice : ISliceData {
        /// <summary>
        /// Null when the series has no initial point; the writers then store a false flag and use
        /// zero as the duration base.
        /// </summary>
        public TrackMotorStatisticsSlicePoint? InitialMotorOnPoint { get; private set; }
        public IReadOnlyList<TrackMotorStatisticsSlicePoint> MotorOnPoints { get; private set; }

        public TrackMotorStatisticsSlicePoint? InitialMotorIdlePoint { get; private set; }
        public IReadOnlyList<TrackMotorStatisticsSlicePoint> MotorIdlePoints { get; private set; }

        public TrackMotorStatisticsSlicePoint? InitialWorkloadPoint { get; private set; }
        public IReadOnlyList<TrackMotorStatisticsSlicePoint> WorkloadPoints { get; private set; }

        public TrackMotorStatisticsSlicePoint? InitialAdditionalConsumptionPoint { get; private set; }
        public IReadOnlyList<TrackMotorStatisticsSlicePoint> AdditionalConsumptionPoints { get; private set; }

        /// <summary>
        /// Assigns each argument as given, with no null or order checks, and the private setters
        /// keep the properties from being reassigned outside the class. The standard writer treats
        /// a null list like an empty one.
        /// </summary>
        public TrackMotorStatisticsSlice(
            TrackMotorStatisticsSlicePoint? initialMotorOnPoint, IReadOnlyList<TrackMotorStatisticsSlicePoint> motorOnPoints,
            TrackMotorStatisticsSlicePoint? initialMotorIdlePoint, IReadOnlyList<TrackMotorStatisticsSlicePoint> motorIdlePoints,
            TrackMotorStatisticsSlicePoint? initialWorkloadPoint, IReadOnlyList<TrackMotorStatisticsSlicePoint> workloadPoints,
            TrackMotorStatisticsSlicePoint? initialAdditionalConsumptionPoint, IReadOnlyList<TrackMotorStatisticsSlicePoint> additionalConsumptionPoints) {
            
            InitialMotorOnPoint = initialMotorOnPoint;
            MotorOnPoints = motorOnPoints;
            
            InitialMotorIdlePoint = initialMotorIdlePoint;
            MotorIdlePoints = motorIdlePoints;

            InitialWorkloadPoint = initialWorkloadPoint;
            WorkloadPoints = workloadPoints;
            
            InitialAdditionalConsumptionPoint = initialAdditionalConsumptionPoint;
            AdditionalConsumptionPoints = additionalConsumptionPoints;
        }
    }
}
