using System;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.TrackSpeed {
	/// <summary>
	///   Track slice speed data chanage.
	/// </summary>
	public struct TrackSpeedSlicePoint {
		/// <summary>
		///   Gets or sets time stamp utc.
		/// </summary>
		public DateTime TimestampUtc { get; set; }

		/// <summary>
		///   Gets or sets speed value.
		/// </summary>
		public double SpeedKmh { get; set; }

		/// <summary>
		/// Gets track openning state.
		/// </summary>
		public bool IsOpenned { get; set; }

		/// <summary>
		///   Store changed speed data.
		/// </summary>
		/// <param name="timestampUtc"> Valuue change timestamp utc. </param>
		/// <param name="value"> Value data. </param>
		/// <param name="isOpenned"> Track open or close data. </param>
		public TrackSpeedSlicePoint( DateTime timestampUtc, double value, bool isOpenned ) {
			// Assigning default first is required in a struct constructor before its
			// auto-properties can be set.
			this = default( TrackSpeedSlicePoint );
			this.TimestampUtc = timestampUtc;
			this.SpeedKmh = value;
			this.IsOpenned = isOpenned;
		}
	}
}
