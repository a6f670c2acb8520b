/*
 * Event arguments that pass one driver check-in request to event handlers.
 */
using System;

namespace Scout.Plugins.Core.Drivers
{
	public class DriverCheckinInfoEventArgs : EventArgs
	{
		public DriverCheckinRequest CheckinInfo { get; set; }

		public DriverCheckinInfoEventArgs(DriverCheckinRequest checkinInfo)
		{
			this.CheckinInfo = checkinInfo;
		}
	}
}
