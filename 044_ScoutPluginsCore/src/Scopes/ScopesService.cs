/*
 * Request types for position assignments: a data-contract id wrapper, and the payload
 * AssignPositionScopes sends with scope-role assignments and unassigned scope ids for one
 * position.
 */
using System.Runtime.Serialization;
using Scout.Infrastructure.Authorization;
using Scout.Plugins.Core.Accounts;
using Scout.Plugins.Core.ObjectOperations;
using Scout.Plugins.Core.Positions;

namespace Scout.Plugins.Core.Scopes {
	using Positions;

	#region Nested types

	[DataContract]
	public class PositionAssignmentRequest {
		[DataMember]
		public int PositionId { get; set; }
	}

	public class PositionScopesAssignment {
		public int PositionId { get; set; }
		public ScopeRoleAssignment[] ScopeRoleAssignments { get; set; }
		public int[] UnassignedScopeIds { get; set; }
	}	

	#endregion	
}
