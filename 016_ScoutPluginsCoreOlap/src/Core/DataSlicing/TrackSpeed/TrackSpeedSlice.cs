using System.Collections.Generic;
using Scout.Plugins.Core.Olap.DataSlicing;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.TrackSpeed {
	/// <summary>
	///   Track speed slice object.
	/// </summary>
	public class TrackSpeedSlice : ISliceData {

		/// <summary>
		///   Store values.
		/// </summary>
		/// <param name="initialValue"> Initial value. </param>
		/// <param name="changes"> Locations data. </param>
		public TrackSpeedSlice( TrackSpeedSlicePoint? initialValue, IReadOnlyList<TrackSpeedSlicePoint> changes ) {
			// The initial point is the state carried in from before the slice and may be null.
			this.InitialPoint = initialValue;
			this.Points = changes;
		}

		/// <summary>
		///   Track speed points data.
		/// </summary>
		public IReadOnlyList<TrackSpeedSlicePoint> Points { get; private set; }

		/// <summary>
		///   Gets initial speed point data.
		/// </summary>
		public TrackSpeedSlicePoint? InitialPoint { get; private set; }
	}
}
