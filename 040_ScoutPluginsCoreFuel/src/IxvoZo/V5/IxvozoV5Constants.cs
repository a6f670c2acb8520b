using System;

namespace Scout.Plugins.Core.Fuel.IxvoZo.V5
{
	/// <summary>
	/// Fixed windows of the V5 filters.
	/// </summary>
	internal static class IxvozoV5Constants
	{
		/// <summary>
		/// How long after a parking ends an event end may still be aligned to that parking.
		/// </summary>
		public static readonly TimeSpan LocationCorrectionInterval = TimeSpan.FromMinutes(2);

		/// <summary>
		/// Shortest look-around window for a fueling that is not big.
		/// </summary>
		public static readonly TimeSpan MinFuelingCheckDuration = TimeSpan.FromMinutes(5);

		/// <summary>
		/// Longest look-around window for small fuelings (or any fueling on a small tank).
		/// </summary>
		public static readonly TimeSpan MaxFuelingCheckDurationForSmallFuelings = TimeSpan.FromMinutes(15);
	}
}
