/*
 * Writes the scope data types to a SerializationStream for ScopesReader to read back. Each public
 * Write overload passes its object and a private method to WriteNullableClass. That method writes
 * the fields in a fixed order. Null arrays inside an object are replaced with empty arrays before
 * writing, so the reader gets an empty array where the sender had null. Field order and the plain
 * versus nullable array choice must stay in step with the matching reader method.
 */
using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.Scopes.Serialization
{
    public class ScopesWriter : ICustomWriter<ScopeDto>, ICustomWriter<ScopeDtoCollection>, ICustomWriter<BillingScopeDto>,
         ICustomWriter<BillingScopeDtoCollection>, ICustomWriter<AssignedScopesResponse>, ICustomWriter<ObjectScopesAssignment>,
         ICustomWriter<ScopeRoleAssignment>, ICustomWriter<PositionScopesAssignment>, ICustomWriter<AccountPositionsAssignment>,
         ICustomWriter<AssignedScopesManyResponse>
    {
        /// <summary>
        /// Plain public overloads work here, unlike the reader's explicit implementations, because
        /// each differs by parameter type.
        /// </summary>
        public void Write(SerializationStream stream, ScopeDto data)
        {
            stream.WriteNullableClass(data, WriteScopeDto);
        }

        public void Write(SerializationStream stream, ScopeDtoCollection data)
        {
            stream.WriteNullableClass(data, WriteScopeDtoCollection);
        }

        public void Write(SerializationStream stream, BillingScopeDto data)
        {
            stream.WriteNullableClass(data, WriteBillingScopeDto);
        }

        public void Write(SerializationStream stream, BillingScopeDtoCollection data)
        {
            stream.WriteNullableClass(data, WriteBillingScopeDtoCollection);
        }

        public void Write(SerializationStream stream, AssignedScopesResponse data)
        {
            stream.WriteNullableClass(data, WriteAssignScopesResponse);
        }

        public void Write(SerializationStream stream, ObjectScopesAssignment data)
        {
            stream.WriteNullableClass(data, WriteObjectScopesAssignment);
        }

        public void Write(SerializationStream stream, ScopeRoleAssignment data)
        {
            stream.WriteNullableClass(data, WriteScopeRoleAssignment);
        }

        private static void WriteScopeDto(SerializationStream stream, ScopeDto scope)
        {
            stream.Write(scope.Description);
            stream.Write(scope.Name);
            // The flag goes first and the int only when present. ParentId 5 gives true then 5,
            // while null gives just false, which is what ReadScopeDto checks before reading an
            // int.
            stream.Write(scope.ParentId.HasValue);
            if (scope.ParentId.HasValue)
                stream.Write(scope.ParentId.Value);
            // Role goes as one byte, so ReadScopeDto reads it back with ReadByte.
            stream.Write((byte)scope.Role);
            stream.Write(scope.ScopeId);
            stream.Write(scope.ScopeTypeId);
            stream.Write(scope.CompanyId);
            stream.Write(scope.IsPortalCompany);
        }

        private static void WriteScopeDtoCollection(SerializationStream stream, ScopeDtoCollection data)
        {
            // A null Scopes list is written as an empty array, so the nullable-array writer never
            // gets null here. The reader uses ReadNullableArray to match.
            stream.WriteNullableArray(data.Scopes ?? new ScopeDto[0], WriteScopeDto);
        }

        public void Write(SerializationStream stream, PositionScopesAssignment data)
        {
            stream.WriteNullableClass(data, WritePositionScopesAssignment);
        }

        public void Write(SerializationStream stream, AccountPositionsAssignment data)
        {
            stream.WriteNullableClass(data, WriteAccountPositionsAssignment);
        }

        private static void WriteAssignScopesResponse(SerializationStream stream, AssignedScopesResponse data)
        {
            // Null becomes an empty int array, written as a plain array for
            // ReadAssignScopesResponse.
            stream.WriteArray(data.AssignedScopes ?? new int[0], stream.Write);
        }

        public void Write(SerializationStream stream, AssignedScopesManyResponse data)
        {
            stream.WriteNullableClass(data, WriteAssignedScopesManyResponse);
        }

        /// <summary>
        /// Each binding goes as its id and then its scopes, written like AssignedScopesResponse.
        /// </summary>
        private static void WriteAssignedScopesManyResponse(SerializationStream stream, AssignedScopesManyResponse data)
        {
            stream.WriteArray(data.Items ?? new AssignedScopesBindingItem[0], (itemStream, item) =>
            {
                itemStream.Write(item.BindingId);
                // The lambda writes through its own stream parameter, and the reader's item lambda
                // mirrors this.
                itemStream.WriteArray(item.AssignedScopes ?? new int[0], itemStream.Write);
            });
        }

        /// <summary>
        /// Both arrays go before ObjectId, the order ReadObjectScopesAssignment reads into locals
        /// before calling the constructor.
        /// </summary>
        private static void WriteObjectScopesAssignment(SerializationStream stream, ObjectScopesAssignment data)
        {
            stream.WriteArray(data.AssignedScopeIds ?? new int[0], stream.Write);
            stream.WriteArray(data.UnassignedScopeIds ?? new int[0], stream.Write);
            stream.Write(data.ObjectId);
        }

        /// <summary>
        /// Also used as the element writer for PositionScopesAssignment, so no nullable wrapper
        /// goes around each pair.
        /// </summary>
        private static void WriteScopeRoleAssignment(SerializationStream stream, ScopeRoleAssignment data)
        {
            stream.Write(data.ScopeId);
            stream.Write((byte)data.Role);
        }

        private static void WritePositionScopesAssignment(SerializationStream stream, PositionScopesAssignment data)
        {
            stream.Write(data.PositionId);
            // A nullable array here, against plain arrays for the int lists, matching the reader's
            // ReadNullableArray.
            stream.WriteNullableArray(data.ScopeRoleAssignments ?? new ScopeRoleAssignment[0], WriteScopeRoleAssignment);
            stream.WriteArray(data.UnassignedScopeIds ?? new int[0], stream.Write);
        }

        private static void WriteAccountPositionsAssignment(SerializationStream stream, AccountPositionsAssignment data)
        {
            stream.Write(data.AccountId);
            stream.WriteArray(data.AssignedPositionsIds ?? new int[0], stream.Write);
            stream.WriteArray(data.UnassignedPositionsIds ?? new int[0], stream.Write);
        }

        void WriteBillingScopeDto(SerializationStream stream, BillingScopeDto scopedto)
        {
            stream.Write(scopedto.Description);
            stream.Write(scopedto.Name);
            stream.Write(scopedto.ParentId.HasValue);
            if (scopedto.ParentId.HasValue)
                stream.Write(scopedto.ParentId.Value);
            stream.Write((byte)scopedto.Role);
            stream.Write(scopedto.ScopeId);
            stream.Write(scopedto.ScopeTypeId);
            stream.Write(scopedto.CompanyId);
            // Each Guid goes through WriteNullable so a missing value is written distinctly. This
            // replaces ScopeDto's IsPortalCompany flag at this point in the layout.
            stream.WriteNullable(scopedto.PortalCompanyId, stream.Write);
            stream.WriteNullable(scopedto.PortalCompanyStatus, stream.Write);
            stream.WriteNullable(scopedto.PortalCompanyKind, stream.Write);
        }

        void WriteBillingScopeDtoCollection(SerializationStream stream, BillingScopeDtoCollection dtoCollection)
        {
            stream.WriteNullableArray(dtoCollection.Scopes ?? new BillingScopeDto[0], WriteBillingScopeDto);
        }
    }
}
