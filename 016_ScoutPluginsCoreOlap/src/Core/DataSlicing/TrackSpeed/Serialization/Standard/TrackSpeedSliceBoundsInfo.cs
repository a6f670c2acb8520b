/*
 * Header for adaptively encoded speed points: timestamp-delta range in milliseconds, speed range,
 * and an optional open flag shared by all points.
 */
namespace Scout.Plugins.Core.Olap.Core.DataSlicing.TrackSpeed.Serialization.Standard {
	internal class TrackSpeedSliceBoundsInfo {
		public long TimestampMinChangeMs { get; set; }
		public long TimestampMaxChangeMs { get; set; }
		public double SpeedMinKmh { get; set; }
		public double SpeedMaxKmh { get; set; }
		public bool? IsOpened { get; set; }
	}
}
