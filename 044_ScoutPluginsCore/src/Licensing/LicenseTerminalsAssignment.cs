/*
 * Records which device ids are assigned and which are unassigned for one binding GUID. The
 * constructor stores both arrays as passed and does no null checks.
 */
using System;
using System.Runtime.Serialization;
using Scout.Infrastructure.Devices;

namespace Scout.Plugins.Core.Licensing
{
	public class LicenseTerminalsAssignment
	{
		[DataMember]
		public DeviceId[] AssignedIds { get; private set; }
		[DataMember]
		public DeviceId[] UnassignedIds { get; private set; }
		[DataMember]
		public Guid BindingId { get; private set; }
		public LicenseTerminalsAssignment(Guid bindingId, DeviceId[] assignedIds, DeviceId[] unassignedIds)
		{
			AssignedIds = assignedIds;
			UnassignedIds = unassignedIds;
			BindingId = bindingId;
		}
	}
}
