using System;

namespace Scout.Plugins.Core.Fuel.IxvoZo
{
	/// <summary>
	/// TimeSpan from a computed amount: a NaN, infinite, negative or too large amount gives zero
	/// instead of an exception, as the filters' IxvozoLimitHelper checks do.
	/// </summary>
	static class TimeSpanHelper
	{
		public static TimeSpan FromSecondsSafe(double seconds)
		{
			return IxvozoLimitHelper.IsValidTimeSpanValue(seconds, 0, TimeSpan.MaxValue.TotalSeconds) ? TimeSpan.FromSeconds(seconds) : TimeSpan.Zero;
		}

		public static TimeSpan FromMinutesSafe(double minutes)
		{
			return IxvozoLimitHelper.IsValidTimeSpanValue(minutes, 0, TimeSpan.MaxValue.TotalMinutes) ? TimeSpan.FromMinutes(minutes) : TimeSpan.Zero;
		}
	}
}
