/*
 * Holds a mileage slice made of two series of points, movement and break, each with an optional
 * initial point kept apart from its list. Every point pairs a UTC timestamp with a total mileage
 * in kilometres and an opened flag. All values are set once through the constructors and have
 * private setters, and the lists are stored as passed, without checks.
 */
using System;
using System.Collections.Generic;
using Scout.Plugins.Core.Olap.DataSlicing;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.TrackMileage
{
    public class TrackMileageSlice : ISliceData
    {
        public TrackMileageSlicePoint? InitialMovementPoint
        {
            get;
            private set;
        }

        public IReadOnlyList<TrackMileageSlicePoint> MovementPoints
        {
            get;
            private set;
        }

        public TrackMileageSlicePoint? InitialBreakPoint
        {
            get;
            private set;
        }

        public IReadOnlyList<TrackMileageSlicePoint> BreakPoints
        {
            get;
            private set;
        }

        public TrackMileageSlice(TrackMileageSlicePoint? initialMovementPoint, IReadOnlyList<TrackMileageSlicePoint> movementPoints, TrackMileageSlicePoint? initialBreakPoint, IReadOnlyList<TrackMileageSlicePoint> breakPoints)
        {
            InitialMovementPoint = initialMovementPoint;
            MovementPoints = movementPoints;
            InitialBreakPoint = initialBreakPoint;
            BreakPoints = breakPoints;
        }
    }
    
    /// <summary>
    /// Being a struct, an absent initial point is a Nullable with no value rather than a null
    /// reference.
    /// </summary>
    public struct TrackMileageSlicePoint
    {
        public DateTime TimestampUtc { get; private set; }
        public double TotalMileageKm { get; private set; }
        public bool IsOpenned { get; private set; }

        public TrackMileageSlicePoint(DateTime timestampUtc, double totalMileageKm, bool isOpenned)
            : this()
        {
            TimestampUtc = timestampUtc;
            TotalMileageKm = totalMileageKm;
            IsOpenned = isOpenned;
        }
    }
}
