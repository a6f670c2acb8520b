using System;
using System.Diagnostics;
using Scout.Plugins.Core.Fuel.Contracts.Data;

namespace Scout.Plugins.Core.Fuel.IxvoZo.V5
{
	/// <summary>
	/// A V5 refuelling or drain candidate. Original indexes point into the sampled points; the
	/// adjusted BeginIndex/EndIndex follow the original ones until they are set.
	/// </summary>
	[DebuggerDisplay("{EventType} [{OriginalBeginIndex}..{OriginalEndIndex}]")]
	internal sealed class IxvozoV5FuelEventCandidate
	{
		private int? _beginIndex;
		private int? _endIndex;

		public FuelEventType EventType { get; set; }

		public int OriginalBeginIndex { get; set; }

		public int OriginalEndIndex { get; set; }

		public int BeginIndex
		{
			get { return _beginIndex ?? OriginalBeginIndex; }
			set { _beginIndex = value; }
		}

		public int EndIndex
		{
			get { return _endIndex ?? OriginalEndIndex; }
			set { _endIndex = value; }
		}

		/// <summary>
		/// Set by the consumption filter for a drain mostly with the engine off.
		/// </summary>
		public bool MotorOffDefueling { get; set; }

		/// <summary>
		/// End of the parking the event was aligned to, or null when it stands outside parking.
		/// </summary>
		public DateTime? ParkingAlignedTimestamp { get; set; }
	}
}
