/*
 * Rebuilds the scope data types from a DeserializationStream, each type through a private static
 * Read method. Every public entry point hands its method to ReadNullableClass. Collection and
 * nested readers call the element methods directly. Each method must read fields in exactly the
 * order the matching ScopesWriter method wrote them, with the same choice of plain or nullable
 * array. A change on one side without the other shifts every later field on the stream.
 */
using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.Scopes.Serialization
{
    /// <summary>
    /// The Read methods are explicit interface implementations because they differ only in return
    /// type, which C# cannot overload on.
    /// </summary>
    public class ScopesReader : ICustomReader<ScopeDto>, ICustomReader<ScopeDtoCollection>, ICustomReader<BillingScopeDto>,
        ICustomReader<BillingScopeDtoCollection>, ICustomReader<AssignedScopesResponse>, ICustomReader<ObjectScopesAssignment>,
        ICustomReader<ScopeRoleAssignment>, ICustomReader<PositionScopesAssignment>, ICustomReader<AccountPositionsAssignment>,
        ICustomReader<AssignedScopesManyResponse>
    {
        ScopeDto ICustomReader<ScopeDto>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadScopeDto);
        }

        ScopeDtoCollection ICustomReader<ScopeDtoCollection>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadScopeDtoCollection);
        }

        BillingScopeDto ICustomReader<BillingScopeDto>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadBillingScopeDto);
        }

        BillingScopeDtoCollection ICustomReader<BillingScopeDtoCollection>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadBillingScopeDtoCollection);
        }

        AssignedScopesResponse ICustomReader<AssignedScopesResponse>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadAssignScopesResponse);
        }

        ObjectScopesAssignment ICustomReader<ObjectScopesAssignment>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadObjectScopesAssignment);
        }

        ScopeRoleAssignment ICustomReader<ScopeRoleAssignment>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadScopeRoleAssignment);
        }

        /// <summary>
        /// Field order is Description, Name, a presence flag with ParentId only when the flag is
        /// true, Role as one byte, ScopeId, ScopeTypeId, CompanyId, IsPortalCompany. With a false
        /// flag no int follows, so ParentId is null and the next byte read is Role.
        /// </summary>
        private static ScopeDto ReadScopeDto(DeserializationStream stream)
        {
            return new ScopeDto
            {
                Description = stream.ReadString(),
                Name = stream.ReadString(),
                ParentId = stream.ReadBoolean() ? (int?)stream.ReadInt32() : null,
                Role = (PositionRole)stream.ReadByte(),
                ScopeId = stream.ReadInt32(),
                ScopeTypeId = stream.ReadInt32(),
                CompanyId = stream.ReadInt32(),
                IsPortalCompany = stream.ReadBoolean()
            };
        }

        /// <summary>
        /// Elements are read with ReadScopeDto directly, not through ReadNullableClass, matching
        /// WriteScopeDtoCollection, which hands WriteScopeDto to WriteNullableArray.
        /// </summary>
        private static ScopeDtoCollection ReadScopeDtoCollection(DeserializationStream stream)
        {
            return new ScopeDtoCollection
            {
                Scopes = stream.ReadNullableArray(ReadScopeDto)
            };
        }

        /// <summary>
        /// Same leading fields as ReadScopeDto up to CompanyId. In place of IsPortalCompany, three
        /// nullable Guids follow, each through ReadNullable to pair with WriteNullable on the
        /// writer side.
        /// </summary>
        private static BillingScopeDto ReadBillingScopeDto(DeserializationStream stream)
        {
            return new BillingScopeDto
            {
                Description = stream.ReadString(),
                Name = stream.ReadString(),
                ParentId = stream.ReadBoolean() ? (int?)stream.ReadInt32() : null,
                Role = (PositionRole)stream.ReadByte(),
                ScopeId = stream.ReadInt32(),
                ScopeTypeId = stream.ReadInt32(),
                CompanyId = stream.ReadInt32(),
                PortalCompanyId = stream.ReadNullable(stream.ReadGuid),
                PortalCompanyStatus = stream.ReadNullable(stream.ReadGuid),
                PortalCompanyKind = stream.ReadNullable(stream.ReadGuid)
            };
        }

        private static BillingScopeDtoCollection ReadBillingScopeDtoCollection(DeserializationStream stream)
        {
            return new BillingScopeDtoCollection
            {
                Scopes = stream.ReadNullableArray(ReadBillingScopeDto)
            };
        }

        /// <summary>
        /// A plain ReadArray of ints, matching the writer's WriteArray.
        /// </summary>
        private static AssignedScopesResponse ReadAssignScopesResponse(DeserializationStream stream)
        {
            return new AssignedScopesResponse()
            {
                AssignedScopes = stream.ReadArray(stream.ReadInt32)
            };
        }

        AssignedScopesManyResponse ICustomReader<AssignedScopesManyResponse>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadAssignedScopesManyResponse);
        }

        /// <summary>
        /// Each item is a Guid followed by a plain int array, read through the lambda's own stream
        /// parameter in the order WriteAssignedScopesManyResponse writes them.
        /// </summary>
        private static AssignedScopesManyResponse ReadAssignedScopesManyResponse(DeserializationStream stream)
        {
            return new AssignedScopesManyResponse
            {
                Items = stream.ReadArray(itemStream => new AssignedScopesBindingItem
                {
                    BindingId = itemStream.ReadGuid(),
                    AssignedScopes = itemStream.ReadArray(itemStream.ReadInt32)
                })
            };
        }

        private static ObjectScopesAssignment ReadObjectScopesAssignment(DeserializationStream stream)
        {
            // The stream order is both arrays, then ObjectId, which differs from the constructor's
            // argument order. The values are read into locals first so the reads happen in stream
            // order. The constructor is needed because the properties have private setters.
            int[] assignedScopeIds = stream.ReadArray(stream.ReadInt32);
            int[] unassignedScopeIds = stream.ReadArray(stream.ReadInt32);
            int objectId = stream.ReadInt32();
            return new ObjectScopesAssignment(objectId, assignedScopeIds, unassignedScopeIds);
        }

        /// <summary>
        /// An int followed by one byte for the role. This method is also the element reader inside
        /// PositionScopesAssignment, where no nullable-class wrapper is read.
        /// </summary>
        private static ScopeRoleAssignment ReadScopeRoleAssignment(DeserializationStream stream)
        {
            return new ScopeRoleAssignment
            {
                ScopeId = stream.ReadInt32(),
                Role = (PositionRole)stream.ReadByte()
            };
        }

        PositionScopesAssignment ICustomReader<PositionScopesAssignment>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadPositionScopesAssignment);
        }

        AccountPositionsAssignment ICustomReader<AccountPositionsAssignment>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadAccountPositionsAssignment);
        }

        /// <summary>
        /// Order is PositionId, a nullable array of scope–role pairs, then a plain int array. These
        /// must match WritePositionScopesAssignment's WriteNullableArray and WriteArray calls.
        /// </summary>
        private static PositionScopesAssignment ReadPositionScopesAssignment(DeserializationStream stream)
        {
            return new PositionScopesAssignment
            {
                PositionId = stream.ReadInt32(),
                ScopeRoleAssignments = stream.ReadNullableArray(ReadScopeRoleAssignment),
                UnassignedScopeIds = stream.ReadArray(stream.ReadInt32)
            };
        }

        /// <summary>
        /// Unlike ObjectScopesAssignment, the id comes first here, before the two plain int arrays.
        /// </summary>
        private static AccountPositionsAssignment ReadAccountPositionsAssignment(DeserializationStream stream)
        {
            return new AccountPositionsAssignment
            {
                AccountId = stream.ReadInt32(),
                AssignedPositionsIds = stream.ReadArray(stream.ReadInt32),
                UnassignedPositionsIds = stream.ReadArray(stream.ReadInt32)
            };
        }
    }
}
