using System.Collections.Generic;
using Scout.Plugins.Core.Fuel.Contracts.Data;

namespace Scout.Plugins.Core.Fuel.IxvoZo.V5
{
	/// <summary>
	/// Track context of one V5 run, every list in time order. TrackClusters are the track periods
	/// with neighbours of the same type joined into one.
	/// </summary>
	internal sealed class IxvozoV5TrackData
	{
		public IxvozoV5TrackData(IReadOnlyList<TrackPeriod> trackPeriods, IReadOnlyList<TrackPeriod> trackClusters, IReadOnlyList<MotorPeriod> motorPeriods)
		{
			TrackPeriods = trackPeriods;
			TrackClusters = trackClusters;
			MotorPeriods = motorPeriods;
		}

		public IReadOnlyList<TrackPeriod> TrackPeriods { get; private set; }

		public IReadOnlyList<TrackPeriod> TrackClusters { get; private set; }

		public IReadOnlyList<MotorPeriod> MotorPeriods { get; private set; }
	}
}
