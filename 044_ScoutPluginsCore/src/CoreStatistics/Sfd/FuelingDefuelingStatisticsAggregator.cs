/*
 * Combines fueling and defueling statistics from several chunks into one result, processing chunks
 * in list order and ignoring other statistics types. The begin volume comes from the first chunk
 * that has one and the end volume from the last. Minimum and maximum are taken across chunks, and
 * each consumption total is summed and passed through the calculator's normalization. When
 * enabled, the raw and adjusted fuel point series are concatenated with duplicated boundary points
 * dropped. AggregateEvents appends the events of all chunks in order.
 */
#region Using Directives

using System.Collections.Generic;
using System.Linq;
using Scout.Infrastructure.Calculation;
using Scout.Plugins.Core.Calculation.Fuel;
using Scout.Plugins.Core.Statistics;
using Scout.Plugins.Core.Statistics.Aggregation;

#endregion

namespace Scout.Plugins.Core.CoreStatistics.Sfd
{
	public class FuelingDefuelingStatisticsAggregator : IStatisticsAggregator
	{
		#region Public Methods and Operators

		public IStatistics Aggregate(IList<IStatistics> statisticsChunks)
		{
			// With nothing to merge, the result is null rather than an empty statistics object.
			if (statisticsChunks == null || statisticsChunks.Count == 0)
				return null;

			// One chunk is returned unchanged, without normalization or copying, or as null if it
			// is another type.
			if (statisticsChunks.Count == 1)
				return statisticsChunks[0] as FuelingDefuelingStatistics;

			// Local reference to the readonly calculator; each normalization step below checks it
			// for null first.
			IFuelCalculator fuelCalculator = _fuelCalculator;
			var aggregatedStatistics = new FuelingDefuelingStatistics();
			var aggregatedRawFuelPoints = new List<FuelPoint>();
			var aggregatedAdjustedFuelPoints = new List<FuelPoint>();
			var aggregatedEvents = new FuelingDefuelingStatisticsEvent[0];
			foreach (IStatistics statistics in statisticsChunks)
			{
				var casted = statistics as FuelingDefuelingStatistics;
				if (casted != null)
				{
					// Only the first chunk carrying a begin volume sets it and later chunks never
					// overwrite it, so list order decides which value is kept.
					if (casted.BeginFuelVolumeL.HasValue && !aggregatedStatistics.BeginFuelVolumeL.HasValue)
						aggregatedStatistics.BeginFuelVolumeL = casted.BeginFuelVolumeL.Value;

					// Each chunk with an end volume overwrites the previous one, so the last such
					// chunk wins; for example 40, null, 35 gives 35.
					if (casted.EndFuelVolumeL.HasValue)
						aggregatedStatistics.EndFuelVolumeL = casted.EndFuelVolumeL.Value;

					// Keeps the smallest minimum seen; chunks without a value leave it untouched,
					// so it stays null only if no chunk has one.
					if (casted.MinFuelVolumeL.HasValue &&
					    (!aggregatedStatistics.MinFuelVolumeL.HasValue ||
					     aggregatedStatistics.MinFuelVolumeL.Value > casted.MinFuelVolumeL.Value))
						aggregatedStatistics.MinFuelVolumeL = casted.MinFuelVolumeL.Value;

					// Same rule for the maximum, keeping the largest value.
					if (casted.MaxFuelVolumeL.HasValue &&
					    (!aggregatedStatistics.MaxFuelVolumeL.HasValue ||
					     aggregatedStatistics.MaxFuelVolumeL.Value < casted.MaxFuelVolumeL.Value))
						aggregatedStatistics.MaxFuelVolumeL = casted.MaxFuelVolumeL.Value;

					// A total starts at null and becomes 0.0 at the first chunk that has a value,
					// so a total that no chunk reports stays null rather than zero; for example
					// 10.0, null and 5.5 sum to 15.5.
					if (casted.TotalFuelConsumptionL.HasValue)
					{
						if (!aggregatedStatistics.TotalFuelConsumptionL.HasValue)
							aggregatedStatistics.TotalFuelConsumptionL = 0.0;

						aggregatedStatistics.TotalFuelConsumptionL = aggregatedStatistics.TotalFuelConsumptionL +
						                                             casted.TotalFuelConsumptionL.Value;

                        // Normalization runs on the running sum after every addition, not once at
                        // the end.
                        if (fuelCalculator != null)
							aggregatedStatistics.TotalFuelConsumptionL =
								_fuelCalculator.NormalizeFuelVolumeL(aggregatedStatistics.TotalFuelConsumptionL);
					}

					// The remaining consumption totals follow the same pattern, each on its own
					// field: start at zero, add, then normalize.
					if (casted.TotalActiveWorkMovementFuelConsumptionL.HasValue)
					{
						if (!aggregatedStatistics.TotalActiveWorkMovementFuelConsumptionL.HasValue)
							aggregatedStatistics.TotalActiveWorkMovementFuelConsumptionL = 0.0;

						aggregatedStatistics.TotalActiveWorkMovementFuelConsumptionL =
							aggregatedStatistics.TotalActiveWorkMovementFuelConsumptionL +
							casted.TotalActiveWorkMovementFuelConsumptionL.Value;

                        if (fuelCalculator != null)
							aggregatedStatistics.TotalActiveWorkMovementFuelConsumptionL =
								_fuelCalculator.NormalizeFuelVolumeL(
									aggregatedStatistics.TotalActiveWorkMovementFuelConsumptionL);
					}

					if (casted.TotalActiveWorkParkingFuelConsumptionL.HasValue)
					{
						if (!aggregatedStatistics.TotalActiveWorkParkingFuelConsumptionL.HasValue)
							aggregatedStatistics.TotalActiveWorkParkingFuelConsumptionL = 0.0;

						aggregatedStatistics.TotalActiveWorkParkingFuelConsumptionL =
							aggregatedStatistics.TotalActiveWorkParkingFuelConsumptionL +
							casted.TotalActiveWorkParkingFuelConsumptionL.Value;

                        if (fuelCalculator != null)
							aggregatedStatistics.TotalActiveWorkParkingFuelConsumptionL =
								_fuelCalculator.NormalizeFuelVolumeL(
									aggregatedStatistics.TotalActiveWorkParkingFuelConsumptionL);
					}

					if (casted.TotalBreakFuelConsumptionL.HasValue)
					{
						if (!aggregatedStatistics.TotalBreakFuelConsumptionL.HasValue)
							aggregatedStatistics.TotalBreakFuelConsumptionL = 0.0;

						aggregatedStatistics.TotalBreakFuelConsumptionL = aggregatedStatistics.TotalBreakFuelConsumptionL +
						                                                  casted.TotalBreakFuelConsumptionL.Value;

                        if (fuelCalculator != null)
							aggregatedStatistics.TotalBreakFuelConsumptionL =
								_fuelCalculator.NormalizeFuelVolumeL(aggregatedStatistics.TotalBreakFuelConsumptionL);
					}

					if (casted.TotalIdleParkingFuelConsumptionL.HasValue)
					{
						if (!aggregatedStatistics.TotalIdleParkingFuelConsumptionL.HasValue)
							aggregatedStatistics.TotalIdleParkingFuelConsumptionL = 0.0;

						aggregatedStatistics.TotalIdleParkingFuelConsumptionL =
							aggregatedStatistics.TotalIdleParkingFuelConsumptionL +
							casted.TotalIdleParkingFuelConsumptionL.Value;

                        if (fuelCalculator != null)
							aggregatedStatistics.TotalIdleParkingFuelConsumptionL =
								_fuelCalculator.NormalizeFuelVolumeL(
									aggregatedStatistics.TotalIdleParkingFuelConsumptionL);
					}

					if (casted.TotalMovementFuelConsumptionL.HasValue)
					{
						if (!aggregatedStatistics.TotalMovementFuelConsumptionL.HasValue)
							aggregatedStatistics.TotalMovementFuelConsumptionL = 0.0;

						aggregatedStatistics.TotalMovementFuelConsumptionL =
							aggregatedStatistics.TotalMovementFuelConsumptionL +
							casted.TotalMovementFuelConsumptionL.Value;

                        if (fuelCalculator != null)
							aggregatedStatistics.TotalMovementFuelConsumptionL =
								_fuelCalculator.NormalizeFuelVolumeL(aggregatedStatistics.TotalMovementFuelConsumptionL);
					}

					if (casted.TotalNoDataFuelConsumptionL.HasValue)
					{
						if (!aggregatedStatistics.TotalNoDataFuelConsumptionL.HasValue)
							aggregatedStatistics.TotalNoDataFuelConsumptionL = 0.0;

						aggregatedStatistics.TotalNoDataFuelConsumptionL =
							aggregatedStatistics.TotalNoDataFuelConsumptionL +
							casted.TotalNoDataFuelConsumptionL.Value;

                        if (fuelCalculator != null)
							aggregatedStatistics.TotalNoDataFuelConsumptionL =
								_fuelCalculator.NormalizeFuelVolumeL(aggregatedStatistics.TotalNoDataFuelConsumptionL);
					}

					if (casted.TotalParkingFuelConsumptionL.HasValue)
					{
						if (!aggregatedStatistics.TotalParkingFuelConsumptionL.HasValue)
							aggregatedStatistics.TotalParkingFuelConsumptionL = 0.0;

						aggregatedStatistics.TotalParkingFuelConsumptionL =
							aggregatedStatistics.TotalParkingFuelConsumptionL +
							casted.TotalParkingFuelConsumptionL.Value;

                        if (fuelCalculator != null)
							aggregatedStatistics.TotalParkingFuelConsumptionL =
								_fuelCalculator.NormalizeFuelVolumeL(aggregatedStatistics.TotalParkingFuelConsumptionL);
					}

					if (casted.TotalTralMovementFuelConsumptionL.HasValue)
					{
						if (!aggregatedStatistics.TotalTralMovementFuelConsumptionL.HasValue)
							aggregatedStatistics.TotalTralMovementFuelConsumptionL = 0.0;

						aggregatedStatistics.TotalTralMovementFuelConsumptionL =
							aggregatedStatistics.TotalTralMovementFuelConsumptionL +
							casted.TotalTralMovementFuelConsumptionL.Value;

                        if (fuelCalculator != null)
							aggregatedStatistics.TotalTralMovementFuelConsumptionL =
								_fuelCalculator.NormalizeFuelVolumeL(
									aggregatedStatistics.TotalTralMovementFuelConsumptionL);
					}

                    // Fuel points are merged only when the constructor allows it; otherwise both
                    // series end up as empty arrays, not null.
                    if (_aggregateFuelPoints)
                    {
                        if (casted.AdjustedFuelPointsL != null)
                        {
                            // When both the merged series and the incoming chunk are non-empty,
                            // the chunk's first point is compared with the last merged point to
                            // find a shared boundary sample.
                            if (aggregatedAdjustedFuelPoints.Count != 0 && casted.AdjustedFuelPointsL.Length != 0)
                            {
                                // Equal timestamps mean the chunks share one sample, so the
                                // chunk's first point is skipped and the earlier copy kept; for
                                // example [t1, t2] then [t2, t3] gives [t1, t2, t3]. Only that
                                // single boundary point is checked.
                                if (aggregatedAdjustedFuelPoints[aggregatedAdjustedFuelPoints.Count - 1].Timestamp ==
                                    casted.AdjustedFuelPointsL[0].Timestamp)
                                {
                                    for (int i = 1; i < casted.AdjustedFuelPointsL.Length; i++)
                                        aggregatedAdjustedFuelPoints.Add(casted.AdjustedFuelPointsL[i]);
                                }
                                else
                                {
                                    aggregatedAdjustedFuelPoints.AddRange(casted.AdjustedFuelPointsL);
                                }
                            }
                            else
                            {
                                // An empty merged series or an empty chunk is appended as is; a
                                // null chunk array is skipped entirely.
                                aggregatedAdjustedFuelPoints.AddRange(casted.AdjustedFuelPointsL);
                            }
                        }

                        // Raw points get the same boundary check as adjusted points, independently
                        // of them.
                        if (casted.RawFuelPointsL != null)
                        {
                            if (aggregatedRawFuelPoints.Count != 0 && casted.RawFuelPointsL.Length != 0)
                            {
                                if (aggregatedRawFuelPoints[aggregatedRawFuelPoints.Count - 1].Timestamp ==
                                    casted.RawFuelPointsL[0].Timestamp)
                                {
                                    for (int i = 1; i < casted.RawFuelPointsL.Length; i++)
                                        aggregatedRawFuelPoints.Add(casted.RawFuelPointsL[i]);
                                }
                                else
                                {
                                    aggregatedRawFuelPoints.AddRange(casted.RawFuelPointsL);
                                }
                            }
                            else
                            {
                                aggregatedRawFuelPoints.AddRange(casted.RawFuelPointsL);
                            }
                        }
                    }
                }
			}

			// Events are gathered in a separate pass over all chunks, whether or not fuel points
			// are merged.
			aggregatedEvents = AggregateEvents(statisticsChunks);

			// The point arrays are always set, even when empty, while volumes and totals that no
			// chunk supplied stay null.
			aggregatedStatistics.RawFuelPointsL = aggregatedRawFuelPoints.ToArray();
			aggregatedStatistics.AdjustedFuelPointsL = aggregatedAdjustedFuelPoints.ToArray();
			aggregatedStatistics.Events = aggregatedEvents;

			return aggregatedStatistics;
		}

		#endregion

		#region Constructors and Destructors

		/// <summary>
		/// Passing false skips fuel point merging, leaving the result's point arrays empty; totals
		/// and events are aggregated either way.
		/// </summary>
		public FuelingDefuelingStatisticsAggregator(bool aggregateFuelPoints = true)
		{
			_aggregateFuelPoints = aggregateFuelPoints;
			// A CoreFuelCalculator built with null metadata, used here only for
			// NormalizeFuelVolumeL on the summed totals.
			_fuelCalculator = new CoreFuelCalculator(metadata: null);
		}

		#endregion

		#region Methods

		/// <summary>
		/// Concatenates the events of all fueling statistics chunks in list order, without sorting
		/// or removing duplicates; chunks with null or empty event arrays contribute nothing.
		/// </summary>
		private static FuelingDefuelingStatisticsEvent[] AggregateEvents(ICollection<IStatistics> statisticsChunks)
		{
			var castedStatistics = new List<FuelingDefuelingStatistics>(statisticsChunks.Count);
			int eventsCount = 0;
			// The first pass collects contributing chunks and the total event count, so the result
			// array is allocated once at its exact size; for example chunks with 2, 0 and 3 events
			// give a 5-element array.
			foreach (
				FuelingDefuelingStatistics statistics in
				statisticsChunks.Select(item => item as FuelingDefuelingStatistics)
				    .Where(item => item != null)
				    .Where(item => item.Events != null && item.Events.Length != 0))
			{
				castedStatistics.Add(statistics);
				eventsCount += statistics.Events.Length;
			}

			var aggregatedEvents = new FuelingDefuelingStatisticsEvent[eventsCount];
			int index = 0;
			foreach (FuelingDefuelingStatistics statistics in castedStatistics)
			{
				// Array.Copy copies event references, so the aggregated array shares event objects
				// with the source chunks.
				System.Array.Copy(
					statistics.Events,
					0,
					aggregatedEvents,
					index,
					statistics.Events.Length);
				// index is the next free slot: after a 2-event chunk it is 2, where the next
				// contributing chunk's events start.
				index += statistics.Events.Length;
			}

			return aggregatedEvents;
		}

		#endregion

		#region Fields

		/// <summary>
		/// Set once in the constructor; decides whether Aggregate builds the fuel point series.
		/// </summary>
		private readonly bool _aggregateFuelPoints;

		private readonly IFuelCalculator _fuelCalculator;

		#endregion
	}
}
