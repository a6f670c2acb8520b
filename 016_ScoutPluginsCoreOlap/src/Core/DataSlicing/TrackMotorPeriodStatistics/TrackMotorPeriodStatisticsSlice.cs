/*
 * Holds track motor period statistics for one slice as seven series: movement, movement workload,
 * movement Tral, parking, parking idle, parking workload and break. Each series has an optional
 * initial point and a list of points, the same shape NavigationSlice uses. The class implements
 * ISliceData. The constructor stores its arguments as given, and private setters keep them from
 * being replaced from outside. Each point is a value struct with a UTC timestamp, a total duration
 * and an IsOpenned flag.
 */
namespace Scout.Plugins.Core.Olap.Core.DataSlicing.TrackMotorPeriodStatistics
{
	using System;
	using System.Collections.Generic;
	using Scout.Plugins.Core.Olap.DataSlicing;

	public class TrackMotorPeriodStatisticsSlice : ISliceData
	{
		/// <summary>
		/// Each initial point is a nullable struct, so a series can lack an initial point whatever
		/// its list holds.
		/// </summary>
		public TrackMotorPeriodStatisticsSlicePoint? InitialMovementPoint { get; private set; }
		
		public IReadOnlyList<TrackMotorPeriodStatisticsSlicePoint> MovementPoints { get; private set; }

		public TrackMotorPeriodStatisticsSlicePoint? InitialMovementWorkloadPoint { get; private set; }

		public IReadOnlyList<TrackMotorPeriodStatisticsSlicePoint> MovementWorkloadPoints { get; private set; }


		public TrackMotorPeriodStatisticsSlicePoint? InitialMovementTralPoint { get; private set; }

		public IReadOnlyList<TrackMotorPeriodStatisticsSlicePoint> MovementTralPoints { get; private set; }

		
		public TrackMotorPeriodStatisticsSlicePoint? InitialParkingPoint { get; private set; }
		
		public IReadOnlyList<TrackMotorPeriodStatisticsSlicePoint> ParkingPoints { get; private set; }

		public TrackMotorPeriodStatisticsSlicePoint? InitialParkingIdlePoint { get; private set; }

		public IReadOnlyList<TrackMotorPeriodStatisticsSlicePoint> ParkingIdlePoints { get; private set; }

		public TrackMotorPeriodStatisticsSlicePoint? InitialParkingWorkloadPoint { get; private set; }

		public IReadOnlyList<TrackMotorPeriodStatisticsSlicePoint> ParkingWorkloadPoints { get; private set; }


		public TrackMotorPeriodStatisticsSlicePoint? InitialBreakPoint { get; private set; }
		
		public IReadOnlyList<TrackMotorPeriodStatisticsSlicePoint> BreakPoints { get; private set; }

		/// <summary>
		/// The parameters come in pairs in the same order as the properties. Every list has the
		/// same type, so swapping two arguments still compiles and silently mixes up the series.
		/// The constructor stores them without null checks.
		/// </summary>
		public TrackMotorPeriodStatisticsSlice(
			TrackMotorPeriodStatisticsSlicePoint? initialMovementPoint, IReadOnlyList<TrackMotorPeriodStatisticsSlicePoint> movementPoints,
			TrackMotorPeriodStatisticsSlicePoint? initialMovementWorkloadPoint, IReadOnlyList<TrackMotorPeriodStatisticsSlicePoint> movementWorkloadPoints,
			TrackMotorPeriodStatisticsSlicePoint? initialMovementTralPoint, IReadOnlyList<TrackMotorPeriodStatisticsSlicePoint> movementTralPoints,
			TrackMotorPeriodStatisticsSlicePoint? initialParkingPoint, IReadOnlyList<TrackMotorPeriodStatisticsSlicePoint> parkingPoints,
			TrackMotorPeriodStatisticsSlicePoint? initialParkingIdlePoint, IReadOnlyList<TrackMotorPeriodStatisticsSlicePoint> parkingIdlePoints,
			TrackMotorPeriodStatisticsSlicePoint? initialParkingWorkloadPoint, IReadOnlyList<TrackMotorPeriodStatisticsSlicePoint> parkingWorkloadPoints,
			TrackMotorPeriodStatisticsSlicePoint? initialBreakPoint, IReadOnlyList<TrackMotorPeriodStatisticsSlicePoint> breakPoints
		)
		{
			this.InitialMovementPoint = initialMovementPoint;
			this.MovementPoints = movementPoints;

			this.InitialMovementWorkloadPoint = initialMovementWorkloadPoint;
			this.MovementWorkloadPoints = movementWorkloadPoints;

			this.InitialMovementTralPoint = initialMovementTralPoint;
			this.MovementTralPoints = movementTralPoints;

			this.InitialParkingPoint = initialParkingPoint;
			this.ParkingPoints = parkingPoints;

			this.InitialParkingIdlePoint = initialParkingIdlePoint;
			this.ParkingIdlePoints = parkingIdlePoints;

			this.InitialParkingWorkloadPoint = initialParkingWorkloadPoint;
			this.ParkingWorkloadPoints = parkingWorkloadPoints;

			this.InitialBreakPoint = initialBreakPoint;
			this.BreakPoints = breakPoints;
		}
	}

	/// <summary>
	/// As a struct, its default value has DateTime.MinValue, a zero duration and IsOpenned false.
	/// </summary>
	public struct TrackMotorPeriodStatisticsSlicePoint
	{
		public DateTime TimestampUtc { get; private set; }

		public TimeSpan TotalDuration { get; private set; }

		public bool IsOpenned { get; private set; }

		public TrackMotorPeriodStatisticsSlicePoint(DateTime timestampUtc, TimeSpan totalDuration, bool isOpenned)
		{
			// Assigning the default value first makes every backing field definitely assigned. The
			// language requires this before the private property setters can be called inside a
			// struct constructor.
			this = new TrackMotorPeriodStatisticsSlicePoint();

			this.TimestampUtc = timestampUtc;
			this.TotalDuration = totalDuration;
			this.IsOpenned = isOpenned;
		}
	}
}
