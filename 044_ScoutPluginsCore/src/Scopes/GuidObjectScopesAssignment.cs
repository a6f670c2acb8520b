/*
 * Records which scope ids are assigned and which are unassigned for one object GUID. The values
 * are fixed once the object is built.
 */
using System;
using System.Runtime.Serialization;
using Scout.Plugins.Core.Scopes;

namespace Scout.Plugins.Core.Scopes
{
	public class GuidObjectScopesAssignment
	{
		[DataMember]
		public int[] AssignedScopeIds { get; private set; }
		[DataMember]
		public int[] UnassignedScopeIds { get; private set; }
		[DataMember]
		public Guid ObjectId { get; private set; }
		public GuidObjectScopesAssignment(Guid objectId, int[] assignedScopeIds, int[] unassignedScopeIds)
		{
			// Both arrays are required, so consumers can enumerate them without null checks; empty
			// arrays are accepted.
			if (assignedScopeIds == null)
				throw new ArgumentNullException("assignedScopeIds");
			if (unassignedScopeIds == null)
				throw new ArgumentNullException("unassignedScopeIds");
			AssignedScopeIds = assignedScopeIds;
			UnassignedScopeIds = unassignedScopeIds;
			ObjectId = objectId;
		}
	}
}
