/*
 * Derives the fixed parameters of the fuel algorithm from user settings, once, in the constructor.
 * Most values are settings scaled by the constant coefficients declared here, or settings turned
 * from seconds or minutes into TimeSpan values; the flags are copied across as they are. The
 * filters read these values. FuelCalculator is the only property that can be changed after
 * construction.
 */
using System;
using Scout.Infrastructure.Calculation;
using Scout.Plugins.Core.Fuel.Contracts;

namespace Scout.Plugins.Core.Fuel.IxvoZo.V5
{
	internal class IxvozoV5FuelAlgorithmParameters
	{
		public TimeSpan MinAggregationPeriod { get; }

		public TimeSpan MinFuelingInterval { get; }

		public TimeSpan MinDefuelingInterval { get; }

		public TimeSpan MinIdlingInterval { get; }

		/// <summary>
		/// In MergeFilter, a following event that ends within this time of the previous event's end
		/// may be merged with it.
		/// </summary>
		public TimeSpan MinDurationBetweenEvents { get; }

		/// <summary>
		/// The window after a fueling's end in which ForwardFuelingCandidateAdjuster looks for a
		/// higher end point.
		/// </summary>
		public TimeSpan UserVolumeCorrectionInterval { get; }

		/// <summary>
		/// The consumption speed filter lets fuelings of up to 10% of this volume through without a
		/// rate check.
		/// </summary>
		public double TankVolumeL { get; }

		public double MinFuelingVolumeLPerMinute { get; }

		public double MinFuelingVolumeLPerMinuteConsumptionFilter { get; }

		public double MinDefuelingVolumeLPerMinute { get; }

		public double[] IdlingVolumeLPerHoursByVehicleType { get; }

		public double[] AirTemperatureIdlingCoefficientByVehicleType { get; }

		public double MinIdlingVolumeLPerHour { get; }

		public double MinSpeed { get; }

		public double MaxMotorOnRpm { get; }

		public double EquipmentUninstallationVolumeChange { get; }

		/// <summary>
		/// The constructor does not set this, so it stays null until it is assigned from inside the
		/// assembly. FuelPointSmoother skips normalization while it is null.
		/// </summary>
		public IFuelCalculator FuelCalculator { get; internal set; }

		/// <summary>
		/// The drop that a mostly motor-off defueling must exceed before it is flagged as
		/// MotorOffDefueling.
		/// </summary>
		public double MaxMotorOffLegalVolumeDecayL { get; }

		public AdaptationWindow ElevationAdaptationWindowDistributionMax { get; }

		public AdaptationWindow ElevationAdaptationWindowDistributionMin { get; }

		public TimeSpan ShortInvalidSequenceDuration { get; }

		/// <summary>
		/// Turns on the motor-off defueling rule in MotorModesAwareConsumptionSpeedFilter.
		/// </summary>
		public bool UseSpecialRulesWhenMotorOff { get; }

		public bool CutLagCalibration { get; }

		public bool UseTankLevelPartsExcitementCorrection { get; }

		public bool UseAggregateLowDeviationSignificantlyEdgeCorrection { get; }

		public bool ExtendInvalidSequenceIntervals { get; }

		public bool ExtendShortInvalidSequenceIntervals { get; }

		public bool ExtendInvalidSequenceIntervalsByTrackPeriods { get; }

		public bool ExtendFuelingIntervals { get; }

		public bool ExtendDefuelingIntervals { get; }

		public bool RejectLongFuelingIntervals { get; }

		public bool MergeFuelingWithShortInvalidSequence { get; }

		public bool SkipFurtherFilteringOnShortInvalidSequence { get; }

		public bool UseTankVolumeRecorder { get; }

		public bool UseOffsetCorrectionCalculation { get; }

		public bool UseMotionSensorAdaptationWindowDistributionFilter { get; }

		public const double TankLevelPartDefaultExcitement = 0.15;

		public const double MinAggregationPeriodCoefficient = 30.0;

		public const double MinFuelingIntervalCoefficient = 40.0;

		public const double MinDefuelingIntervalCoefficient = 40.0;

		public const double MinIdlingIntervalCoefficient = 25.0;

		public const double MinFuelingVolumeLPerMinuteCoefficient = 0.5;

		public const double MinFuelingVolumeLPerMinuteCoefficientConsumptionFilter = 55.6;

		public const double MinIdlingVolumeLPerHourCoefficient = 0.7;

		public const double MaxMotorOffDefuelingVolumeLConsumptionMotorOff = 0.01;

		public const double MinSpeedKph = 2.5;

		public IxvozoV5FuelAlgorithmParameters(IxvozoSettings settings)
		{
			// Example: an AggregationPeriodCoefficient of 2 gives 60 s. The fueling and defueling
			// intervals use 40 s per unit of their coefficients.
			MinAggregationPeriod = TimeSpan.FromSeconds(30.0 * settings.AggregationPeriodCoefficient);
			MinFuelingInterval = TimeSpan.FromSeconds(40.0 * settings.MinFuelingIntervalCoefficient);
			MinDefuelingInterval = TimeSpan.FromSeconds(40.0 * settings.MinDefuelingIntervalCoefficient);
			// The idling interval is scaled by the fueling interval coefficient, at 25 s per unit.
			MinIdlingInterval = TimeSpan.FromSeconds(25.0 * settings.MinFuelingIntervalCoefficient);
			// MinDelayBetweenEvents is read in seconds, while the correction interval below is
			// read in minutes.
			MinDurationBetweenEvents = TimeSpan.FromSeconds(settings.MinDelayBetweenEvents);
			UserVolumeCorrectionInterval = TimeSpan.FromMinutes(settings.UserVolumeCorrectionIntervalMinutes);
			TankVolumeL = settings.TankVolume;
			// These three values share one coefficient; at 1.0 they come out as 0.5, 55.6 and 0.7.
			MinFuelingVolumeLPerMinute = 0.5 * settings.MinFuelingVolumeLPerMinuteCoefficient;
			MinFuelingVolumeLPerMinuteConsumptionFilter = 55.6 * settings.MinFuelingVolumeLPerMinuteCoefficient;
			MinIdlingVolumeLPerHour = 0.7 * settings.MinFuelingVolumeLPerMinuteCoefficient;
			IdlingVolumeLPerHoursByVehicleType = settings.IdlingVolumeLPerHoursByVehicleType.ToArray(Measures.LElements);
			AirTemperatureIdlingCoefficientByVehicleType = settings.AirTemperatureIdlingCoefficientByVehicleType.ToArray(Measures.TempElements);
			UseSpecialRulesWhenMotorOff = settings.UseSpecialRulesWhenMotorOff;
			// EstimateVolumeDiff receives this object before construction finishes, so only the
			// properties assigned above this line hold their values when it runs. A null result
			// falls back to 0.01.
			MaxMotorOffLegalVolumeDecayL = PeriodDistanceProcessor.EstimateVolumeDiff(this, 60.0, settings.MaxEngineOffFuelDropKph, isMotorOn: false) ?? 0.01;
			// This is the same value as MinSpeedKph.
			MinSpeed = 2.5;
			MaxMotorOnRpm = settings.MaxEngineRevs;
			EquipmentUninstallationVolumeChange = settings.EquipmentUninstallationVolumeChange;
			CutLagCalibration = settings.CutLagCalibration;
			UseTankLevelPartsExcitementCorrection = settings.UseTankLevelPartsExcitementCorrection;
			UseAggregateLowDeviationSignificantlyEdgeCorrection = settings.UseAggregateLowDeviationSignificantlyEdgeCorrection;
			ExtendInvalidSequenceIntervals = settings.ExtendInvalidSequenceIntervals;
			// Both of these flags copy ExtendInvalidSequenceIntervals, so all three always match.
			ExtendShortInvalidSequenceIntervals = settings.ExtendInvalidSequenceIntervals;
			ExtendInvalidSequenceIntervalsByTrackPeriods = settings.ExtendInvalidSequenceIntervals;
			ExtendFuelingIntervals = settings.ExtendFuelingIntervals;
			ExtendDefuelingIntervals = settings.ExtendDefuelingIntervals;
			RejectLongFuelingIntervals = settings.RejectLongFuelingIntervals;
			MergeFuelingWithShortInvalidSequence = settings.MergeFuelingWithShortInvalidSequence;
			SkipFurtherFilteringOnShortInvalidSequence = settings.SkipFurtherFilteringOnShortInvalidSequence;
			UseTankVolumeRecorder = settings.UseTankVolumeRecorder;
			UseOffsetCorrectionCalculation = settings.UseOffsetCorrectionCalculation;
			ShortInvalidSequenceDuration = TimeSpan.FromSeconds(settings.ShortInvalidSequenceDurationSeconds);
			UseMotionSensorAdaptationWindowDistributionFilter = settings.UseMotionSensorAdaptationWindowDistributionFilter;
			// Both windows use the motion-sensor update mode when
			// UseMotionSensorAdaptationWindowDistributionFilter is on, and the default mode
			// otherwise; they differ only in window length.
			ElevationAdaptationWindowDistributionMax = new AdaptationWindow(TimeSpan.FromSeconds(settings.ElevationAdaptationWindowDistributionMaxWindowSeconds), settings.UseMotionSensorAdaptationWindowDistributionFilter ? AdaptationWindowUpdateMode.CalculateOnlyMotionSensorStatusOn : AdaptationWindowUpdateMode.CalculateDefault);
			ElevationAdaptationWindowDistributionMin = new AdaptationWindow(TimeSpan.FromSeconds(settings.ElevationAdaptationWindowDistributionMinWindowSeconds), settings.UseMotionSensorAdaptationWindowDistributionFilter ? AdaptationWindowUpdateMode.CalculateOnlyMotionSensorStatusOn : AdaptationWindowUpdateMode.CalculateDefault);
		}
	}
}
