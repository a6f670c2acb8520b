/*
 * Holds the four fuel series of a slice, namely mileage, motor idle, workload and additional
 * consumer, each as an optional initial point and a list of points. Values are assigned only in
 * the constructor and exposed read-only.
 */
using System.Collections.Generic;
using Scout.Plugins.Core.Olap.DataSlicing;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.TrackFuelEstimation
{
    public class TrackFuelEstimationSlice : ISliceData
    {
        /// <summary>
        /// Null when the series has no initial point; the reader sets this from the leading boolean
        /// of each series.
        /// </summary>
        public TrackFuelEstimationSlicePoint? InitialMileagePoint { get; private set; }
        public IReadOnlyList<TrackFuelEstimationSlicePoint> MileagePoints { get; private set; }
        
        public TrackFuelEstimationSlicePoint? InitialMotorIdlePoint { get; private set; }
        public IReadOnlyList<TrackFuelEstimationSlicePoint> MotorIdlePoints { get; private set; }

        public TrackFuelEstimationSlicePoint? InitialWorkloadPoint { get; private set; }
        public IReadOnlyList<TrackFuelEstimationSlicePoint> WorkloadPoints { get; private set; }

        public TrackFuelEstimationSlicePoint? InitialAdditionalConsumerPoint { get; private set; }
        public IReadOnlyList<TrackFuelEstimationSlicePoint> AdditionalConsumerPoints { get; private set; }

        /// <summary>
        /// Arguments are stored as given, with no null checks or copies, so a list later changed by
        /// its owner shows through; the parameter order matches the order in which the series are
        /// read from the stream.
        /// </summary>
        public TrackFuelEstimationSlice(
            TrackFuelEstimationSlicePoint? initialMileagePoint,
            IReadOnlyList<TrackFuelEstimationSlicePoint> mileagePoints,
            TrackFuelEstimationSlicePoint? initialMotorIdlePoint,
            IReadOnlyList<TrackFuelEstimationSlicePoint> motorIdlePoints,
            TrackFuelEstimationSlicePoint? initialWorkloadPoint,
            IReadOnlyList<TrackFuelEstimationSlicePoint> workloadPoints,
            TrackFuelEstimationSlicePoint? initialAdditionalConsumerPoint,
            IReadOnlyList<TrackFuelEstimationSlicePoint> additionalConsumerPoints)
        {
            InitialMileagePoint = initialMileagePoint;
            MileagePoints = mileagePoints;
            InitialMotorIdlePoint = initialMotorIdlePoint;
            MotorIdlePoints = motorIdlePoints;
            InitialWorkloadPoint = initialWorkloadPoint;
            WorkloadPoints = workloadPoints;
            InitialAdditionalConsumerPoint = initialAdditionalConsumerPoint;
            AdditionalConsumerPoints = additionalConsumerPoints;
        }
    }
}
