/*
 * Adds pairs of nullable statistic values, treating a missing value as absent rather than zero,
 * and rounds mileage and fuel totals through the core calculators. Every GetSum variant works the
 * same way. It returns null only when both inputs lack a value, returns the present input
 * unchanged when just one has a value, and returns the sum when both do. For example, GetSum(2.5,
 * null) gives 2.5 and GetSum(null, null) gives null.
 */
using Scout.Infrastructure.Calculation;
using Scout.Plugins.Core.Calculation.Fuel;
using Scout.Plugins.Core.Calculation.Mileage;
using System;

namespace Scout.Plugins.Core.CoreStatistics.Fds
{
	public class FdsCountingHelper
	{
		/// <summary>
		/// Both calculators are built with a null argument, and this class uses them only for their
		/// rounding methods.
		/// </summary>
		private readonly IMileageCalculator _calculator = new CoreMileageCalculator(null);
		private readonly IFuelCalculator _fuelCalculator = new CoreFuelCalculator(null);

		/// <summary>
		/// Округляет kilomerты
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public Double? NormalizeMileageKm(Double? value)
		{
			return _calculator.NormalizeMileageKm(value);
		}

		/// <summary>
		/// Округляет объём топлива
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public Double? NormalizeVolumeL(Double? value)
		{
			return _fuelCalculator.NormalizeFuelVolumeL(value);
		}

		public Double? GetSum(Double? value1, Double? value2)
		{
			if (!value1.HasValue && !value2.HasValue)
				return null;

			if (value1.HasValue && value2.HasValue)
				return value1.Value + value2.Value;
			if (!value1.HasValue)
				return value2;
			return value1;
		}

		public Double? GetSumMileageKm(Double? value1, Double? value2)
		{
			if (!value1.HasValue && !value2.HasValue)
				return null;

			// Only a real sum is normalized. A lone value in the branches below is returned as
			// given, whether or not it was rounded before.
			if (value1.HasValue && value2.HasValue)
                return _calculator.NormalizeMileageKm(value1.Value + value2.Value);
			if (!value1.HasValue)
				return value2;
			return value1;
		}

		public Double? GetSumVolumeL(Double? value1, Double? value2)
		{
			if (!value1.HasValue && !value2.HasValue)
				return null;

			if (value1.HasValue && value2.HasValue)
                return _fuelCalculator.NormalizeFuelVolumeL(value1.Value + value2.Value);
			if (!value1.HasValue)
				return value2;
			return value1;
		}

		public Int32? GetSum(Int32? value1, Int32? value2)
		{
			if (!value1.HasValue && !value2.HasValue)
				return null;

			if (value1.HasValue && value2.HasValue)
				return value1.Value + value2.Value;
			if (!value1.HasValue)
				return value2;
			return value1;
		}

		/// <summary>
		/// TimeSpan.Add throws OverflowException if the total goes beyond the range of TimeSpan.
		/// </summary>
		public TimeSpan? GetSum(TimeSpan? value1, TimeSpan? value2)
		{
			if (!value1.HasValue && !value2.HasValue)
				return null;

			if (value1.HasValue && value2.HasValue)
                return value1.Value.Add(value2.Value);
			if (!value1.HasValue)
				return value2;
			return value1;
		}
	}
}
