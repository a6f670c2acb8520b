using System;
using Scout.Infrastructure.Calculation;
using Scout.Plugins.Core.Fuel.Contracts;

namespace Scout.Plugins.Core.Fuel.IxvoZo.V5
{
	/// <summary>
	/// The thresholds the V5 detectors and filters read, worked out once per run from the user
	/// settings and the tank.
	/// </summary>
	internal class IxvozoV5FuelAlgorithmParameters
	{
		public const double MinFuelingVolumeLPerMinuteDefault = 0.5;

		public const double MinDefuelingVolumeLPerMinuteDefault = 2.0;

		public const double MinFuelingVolumeLPerMinuteConsumptionFilterDefault = 55.6;

		public const double MaxMotorOffDefuelingVolumeLConsumptionMotorOff = 0.01;

		/// <summary>
		/// Tanks below this volume use the small-tank windows in the surroundings filters.
		/// </summary>
		public const double SmallTankVolumeL = 100.0;

		public IxvozoV5FuelAlgorithmParameters(IxvozoSettings settings, FuelTankParameters tankParameters)
		{
			TankVolumeL = tankParameters.TankVolumeL;
			FuelCalculator = tankParameters.FuelCalculator;
			IsSmallTank = TankVolumeL < SmallTankVolumeL;
			// Both volume minimums are percentages of the tank: 5 % of a 200 L tank is 10 L.
			MinFuelingVolumeL = TankVolumeL * settings.MinFuelingVolumePercentsOfTankVolume / 100.0;
			MinDefuelingVolumeL = TankVolumeL * settings.MinDefuelingVolumePercentsOfTankVolume / 100.0;
			MinFuelingVolumeLPerMinute = MinFuelingVolumeLPerMinuteDefault;
			MinFuelingVolumeLPerMinuteConsumptionFilter = MinFuelingVolumeLPerMinuteConsumptionFilterDefault;
			// The per-hour drain limit replaces the default rate only when the user turned it on.
			MinDefuelingVolumeLPerMinute = settings.UseMinDefuelingVolumeLPerHour && settings.MinDefuelingVolumeLPerHour.HasValue
				? settings.MinDefuelingVolumeLPerHour.Value / 60.0
				: MinDefuelingVolumeLPerMinuteDefault;
			MinDurationBetweenEvents = settings.MinDurationBetweenEvents;
			CorrectionInterval = settings.FuelingForwardCorrectionIntervalDuration;
			MagicCorrectionInterval = settings.FuelingForwardCorrectionIntervalDuration;
			UserVolumeCorrectionInterval = settings.FuelingForwardCorrectionIntervalDuration;
			ResamplingInterval = TimeSpan.FromMinutes(1);
			FilterDefuelingAtMove = settings.IgnoreDefuelingAtMove;
			UseSpecialRulesWhenMotorOff = settings.UseSpecialRulesWhenMotorOff;
			MaxMotorOffLegalVolumeDecayL = MaxMotorOffDefuelingVolumeLConsumptionMotorOff;
		}

		public double TankVolumeL { get; }

		public IFuelCalculator FuelCalculator { get; internal set; }

		public bool IsSmallTank { get; }

		public double MinFuelingVolumeL { get; }

		public double MinDefuelingVolumeL { get; }

		public double MinFuelingVolumeLPerMinute { get; }

		public double MinFuelingVolumeLPerMinuteConsumptionFilter { get; }

		public double MinDefuelingVolumeLPerMinute { get; }

		public TimeSpan MinDurationBetweenEvents { get; }

		/// <summary>
		/// Half of it is the look-around window of the surroundings filters.
		/// </summary>
		public TimeSpan CorrectionInterval { get; }

		/// <summary>
		/// Half of it caps the raw rows checked around an event by the raw surroundings filters.
		/// </summary>
		public TimeSpan MagicCorrectionInterval { get; }

		/// <summary>
		/// How far past its end a fueling may still be extended to a higher level.
		/// </summary>
		public TimeSpan UserVolumeCorrectionInterval { get; }

		public TimeSpan ResamplingInterval { get; }

		public bool FilterDefuelingAtMove { get; }

		public bool UseSpecialRulesWhenMotorOff { get; }

		public double MaxMotorOffLegalVolumeDecayL { get; }
	}
}
