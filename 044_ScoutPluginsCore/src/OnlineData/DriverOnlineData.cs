/*
 * Data-contract record of online driver details: a correctness flag, the three name parts, and the
 * token with an optional token system GUID.
 */
using System;
using System.Runtime.Serialization;
using Scout.Plugins.Core.Drivers;

namespace Scout.Plugins.Core.OnlineData
{
	[DataContract]
	public class DriverOnlineData
	{
		#region Public Properties

		[DataMember]
		public bool IsDriverCorrect { get; set; }

		[DataMember]
		public string FirstName { get; set; }

		[DataMember]
		public string LastName { get; set; }

		[DataMember]
		public string PatronimicName { get; set; }

		[DataMember]
		public string Token { get; set; }

		[DataMember]
		public Guid? TokenSystemId { get; set; }

		#endregion
	}
}
