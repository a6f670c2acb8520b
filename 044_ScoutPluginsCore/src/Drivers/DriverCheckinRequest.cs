/*
 * Data contract for a driver check-in, carrying its timestamp, the device, and the token as text.
 */
using System;
using Scout.Infrastructure.Devices;
using System.Runtime.Serialization;

namespace Scout.Plugins.Core.Drivers
{
	[DataContract]
	public class DriverCheckinRequest
	{
		[DataMember]
		public DateTime TimeStamp { get; set; }
		
		[DataMember]
		public DeviceId DeviceId { get; set; }

		[DataMember]
		public string Token { get; set; }
	}
}
