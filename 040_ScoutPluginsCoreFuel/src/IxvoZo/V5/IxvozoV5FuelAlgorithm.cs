using System;
using System.Collections.Generic;
using Scout.Infrastructure;
using Scout.Plugins.Core.Fuel.Contracts;
using Scout.Plugins.Core.Fuel.Contracts.Data;
using Scout.Plugins.Core.Fuel.Contracts.Storage;
using Scout.Plugins.Core.Fuel.IxvoZo.V5.Algorithm;
using Scout.Plugins.Core.Fuel.IxvoZo.V5.Algorithm.Detectors;
using Scout.Plugins.Core.Fuel.IxvoZo.V5.Algorithm.Filters;
using Scout.Plugins.Core.Sensors.LogicalSensors.FuelLevel;

namespace Scout.Plugins.Core.Fuel.IxvoZo.V5
{
	/// <summary>
	/// The V5 method behind <see cref="IFuelAlgorithm"/>: resamples the raw levels, finds the
	/// candidates with a detector and passes them through the filters in order; the detection and
	/// every filter step are handed to the storage. The custom (V7 expert) settings are not read.
	/// </summary>
	public sealed class IxvozoV5FuelAlgorithm : IFuelAlgorithm
	{
		// Filters run in this order: candidates are merged and checked against their surroundings
		// and thresholds first, fuelings are extended and events aligned to parkings next, and the
		// output points are flattened into steps (adjuster) before the level between events is
		// smoothed (the smoother expects each event as two neighbouring points).
		private static readonly IIxvozoFuelFilter[] Filters =
		{
			new MergeFilter(), new SurroundingsFilter(), new RawSurroundingsFilter(), new VolumeFilter(),
			new TrackPeriodFilter(), new MotorPeriodFilter(), new ForwardFuelingCandidateAdjuster(),
			new OppositeMergeFilter(), new ParkingCandidateFilter(), new FuelPointAdjuster(), new FuelPointSmoother()
		};

		// The same order with the engine-aware filters, used when the unit reports motor modes.
		private static readonly IIxvozoFuelFilter[] MotorModesAwareFilters =
		{
			new MergeFilter(), new MotorModesAwareSurroundingsFilter(), new MotorModesAwareRawSurroundingsFilter(),
			new MotorModesAwareVolumeFilter(), new MotorModesAwareConsumptionSpeedFilter(), new TrackPeriodFilter(),
			new MotorPeriodFilter(), new ForwardFuelingCandidateAdjuster(), new OppositeMergeFilter(),
			new ParkingCandidateFilter(), new FuelPointAdjuster(), new FuelPointSmoother()
		};

		public FuelAlgorithmOutput Process(FuelAlgorithmInput input, FuelTankParameters tankParameters, IxvozoSettings ixvozoSettings, FuelCustomSettings customSettings, IFuelAlgorithmDataStorage dataStorage)
		{
			if (input == null || input.RawFuelPoints == null || tankParameters == null || ixvozoSettings == null)
			{
				return new FuelAlgorithmOutput(FuelAlgorithmErrorCode.BadRequest);
			}

			try
			{
				var parameters = new IxvozoV5FuelAlgorithmParameters(ixvozoSettings, tankParameters);
				IReadOnlyList<TrackPeriod> trackPeriods = input.TrackPeriods ?? new TrackPeriod[0];
				IReadOnlyList<MotorPeriod> motorPeriods = input.MotorPeriods ?? new MotorPeriod[0];
				var trackData = new IxvozoV5TrackData(trackPeriods, JoinTrackPeriods(trackPeriods), motorPeriods);
				bool motorModesAware = motorPeriods.Count > 0;
				IIxvozoCandidateDetectionAlgorithm detector = motorModesAware ? (IIxvozoCandidateDetectionAlgorithm) new MotorModesAwareDetector() : new FuelLevelDetector();

				IReadOnlyList<FuelPoint> sampledPoints = Resample(input, parameters);
				var fuelData = new IxvozoV5FuelData(new IxvozoV5FuelEventCandidate[0], input.RawFuelPoints, sampledPoints);
				var candidateParameters = new IxvozoV5CandidateParameters(parameters.MinFuelingVolumeLPerMinute, parameters.MinDefuelingVolumeLPerMinute);
				fuelData = new IxvozoV5FuelData(detector.Detect(fuelData, trackData, parameters, ixvozoSettings, candidateParameters), input.RawFuelPoints, sampledPoints);
				dataStorage?.Store(new FuelCandidateDetectionData(sampledPoints, CreateEvents(fuelData.Candidates, sampledPoints)));

				IIxvozoFuelFilter[] filters = motorModesAware ? MotorModesAwareFilters : Filters;
				for (int i = 0; i < filters.Length; i++)
				{
					fuelData = filters[i].Filter(fuelData, trackData, parameters, ixvozoSettings);
					dataStorage?.Store(new FuelStorageData(i, fuelData.SampledPoints, CreateEvents(fuelData.Candidates, sampledPoints)));
				}

				return new FuelAlgorithmOutput(new FuelAlgorithmOutputData(fuelData.SampledPoints, CreateEvents(fuelData.Candidates, sampledPoints)));
			}
			catch (Exception exception)
			{
				return new FuelAlgorithmOutput(FuelAlgorithmErrorCode.ProcessingError, exception.Message);
			}
		}

		/// <summary>
		/// One point per resampling interval of the period: the mean of its readings (outliers
		/// skipped), stamped at its first reading; intervals without readings give no point.
		/// </summary>
		private static IReadOnlyList<FuelPoint> Resample(FuelAlgorithmInput input, IxvozoV5FuelAlgorithmParameters parameters)
		{
			var points = new List<FuelPoint>();
			long currentInterval = -1;
			double sum = 0;
			int count = 0;
			DateTime timestamp = DateTime.MinValue;
			foreach (RawFuelPoint rawPoint in input.RawFuelPoints)
			{
				if (rawPoint.IsOutlier || rawPoint.Timestamp < input.Period.Begin || rawPoint.Timestamp > input.Period.End)
				{
					continue;
				}

				long interval = (rawPoint.Timestamp - input.Period.Begin).Ticks / parameters.ResamplingInterval.Ticks;
				if (interval != currentInterval)
				{
					AddMean(points, timestamp, sum, count, parameters);
					currentInterval = interval;
					timestamp = rawPoint.Timestamp;
					sum = 0;
					count = 0;
				}

				sum += rawPoint.VolumeL;
				count++;
			}

			AddMean(points, timestamp, sum, count, parameters);
			return points;
		}

		private static void AddMean(List<FuelPoint> points, DateTime timestamp, double sum, int count, IxvozoV5FuelAlgorithmParameters parameters)
		{
			if (count == 0)
			{
				return;
			}

			double volume = sum / count;
			points.Add(new FuelPoint(parameters.FuelCalculator?.NormalizeFuelVolumeL(volume) ?? volume, timestamp));
		}

		/// <summary>
		/// Track periods with neighbours of the same type joined, e.g. two parkings split by a
		/// message gap become one parking cluster.
		/// </summary>
		private static IReadOnlyList<TrackPeriod> JoinTrackPeriods(IReadOnlyList<TrackPeriod> trackPeriods)
		{
			var clusters = new List<TrackPeriod>(trackPeriods.Count);
			foreach (TrackPeriod trackPeriod in trackPeriods)
			{
				int last = clusters.Count - 1;
				if (last >= 0 && clusters[last].Type == trackPeriod.Type)
				{
					clusters[last] = new TrackPeriod(new DateTimeRange(clusters[last].Period.Begin, trackPeriod.Period.End), trackPeriod.Type);
				}
				else
				{
					clusters.Add(trackPeriod);
				}
			}

			return clusters;
		}

		/// <summary>
		/// Events from the candidates' original indexes, which always point into the resampled
		/// points (the adjuster and smoother move only the adjusted indexes); an event aligned to a
		/// parking is stamped at that parking.
		/// </summary>
		private static IReadOnlyList<FuelEvent> CreateEvents(IReadOnlyList<IxvozoV5FuelEventCandidate> candidates, IReadOnlyList<FuelPoint> sampledPoints)
		{
			var events = new List<FuelEvent>(candidates.Count);
			foreach (IxvozoV5FuelEventCandidate candidate in candidates)
			{
				FuelPoint beginPoint = sampledPoints[candidate.OriginalBeginIndex];
				FuelPoint endPoint = sampledPoints[candidate.OriginalEndIndex];
				events.Add(new FuelEvent(candidate.EventType, Guid.NewGuid(), new DateTimeRange(beginPoint.Timestamp, endPoint.Timestamp),
					candidate.ParkingAlignedTimestamp ?? endPoint.Timestamp, beginPoint.VolumeL, endPoint.VolumeL));
			}

			return events;
		}
	}
}
