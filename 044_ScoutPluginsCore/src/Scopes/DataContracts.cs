/*
 * Holds id arrays and scope–role pairs as plain data; ScopesReader and ScopesWriter move each type
 * to and from a stream field by field, and ObjectScopesAssignment is built through its constructor
 * because its setters are private.
 */
using System;
using System.Runtime.Serialization;

namespace Scout.Plugins.Core.Scopes
{
    public class AccountPositionsAssignment
    {
        public int AccountId { get; set; }
        public int[] AssignedPositionsIds { get; set; }
        public int[] UnassignedPositionsIds { get; set; }
    }

    public class ScopeRoleAssignment
    {
        public ScopeRoleAssignment(int scopeId, PositionRole role)
        {
            ScopeId = scopeId;
            Role = role;
        }

        public ScopeRoleAssignment()
        {
        }

        public int ScopeId { get; set; }
        public PositionRole Role { get; set; }
        /// <summary>
        /// Widens the role's byte value to int, the same single byte ScopesWriter puts on the
        /// stream for Role; a role with value 7 gives RoleId 7.
        /// </summary>
        public int RoleId { get { return (byte)Role; } }
    }

    public class ObjectScopesAssignment
    {

        public ObjectScopesAssignment(int objectId, int[] assignedScopeIds, int[] unassignedScopeIds)
        {
            // Null for either array throws before anything is set, so an instance built here never
            // holds a null array.
            if (assignedScopeIds == null)
                throw new ArgumentNullException("assignedScopeIds");

            if (unassignedScopeIds == null)
                throw new ArgumentNullException("unassignedScopeIds");

            AssignedScopeIds = assignedScopeIds;
            UnassignedScopeIds = unassignedScopeIds;
            ObjectId = objectId;
        }

        [DataMember]
        public int[] AssignedScopeIds { get; private set; }
        [DataMember]
        public int[] UnassignedScopeIds { get; private set; }
        [DataMember]
        public int ObjectId { get; private set; }

    }
}
