/*
 * Rebuilds position DTOs and their collections from a DeserializationStream. Each of the four
 * ICustomReader interfaces is implemented explicitly and hands a private static builder to
 * ReadNullableClass. The collection builders reuse the single-item builders through
 * ReadNullableArray, so one item layout serves both single values and arrays. Builders read fields
 * strictly in the order they are written in the initializer, and that order is the wire layout.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Scopes;

namespace Scout.Plugins.Core.Positions.Serialization
{
    using IPositionScopesDtoSerializationStream = Infrastructure.Serialization.ICustomReader<PositionScopesDto>;
    using IPositionScopesDtoCollectionSerializationStream = Infrastructure.Serialization.ICustomReader<PositionScopesDtoCollection>;
    using IPositionDtoSerializationStream = Infrastructure.Serialization.ICustomReader<PositionDto>;
    using IPositionDtoCollectionSerializationStream = Infrastructure.Serialization.ICustomReader<PositionDtoCollection>;

    public class PositionsReader : IPositionScopesDtoSerializationStream, IPositionScopesDtoCollectionSerializationStream,IPositionDtoSerializationStream, IPositionDtoCollectionSerializationStream
    {
        /// <summary>
        /// These have to be explicit implementations because the four Read methods differ only in
        /// return type. Callers must go through the matching interface type to reach each one.
        /// </summary>
        PositionScopesDto IPositionScopesDtoSerializationStream.Read(DeserializationStream stream) => stream.ReadNullableClass(ReadPositionsScopesDto);

        PositionScopesDtoCollection IPositionScopesDtoCollectionSerializationStream.Read(DeserializationStream stream) => stream.ReadNullableClass(ReadPositionScopesDtoCollection);
        PositionDto IPositionDtoSerializationStream.Read(DeserializationStream stream) => stream.ReadNullableClass(ReadPositionDto); 

        PositionDtoCollection IPositionDtoCollectionSerializationStream.Read(DeserializationStream stream) => stream.ReadNullableClass(ReadPositionDtoCollection);
        private static PositionScopesDto ReadPositionsScopesDto(DeserializationStream stream)
        {
            // Object initializers evaluate in written order, so PositionId comes off the stream
            // before the Int32 scope id array.
            return new PositionScopesDto
            {
                PositionId = stream.ReadInt32(),
                ScopeIds = stream.ReadArray(stream.ReadInt32)
            };
        }

        private static PositionScopesDtoCollection ReadPositionScopesDtoCollection(DeserializationStream stream)
        {
            return new PositionScopesDtoCollection
            {
                Positions = stream.ReadNullableArray(ReadPositionsScopesDto)
            };
        }
        private static PositionDto ReadPositionDto(DeserializationStream stream)
        {
            // Wire order is Assigned, Description, Name, OwnerId, PositionId. Moving a line here
            // changes which bytes feed which property.
            return new PositionDto
            {
                Assigned = stream.ReadBoolean(),
                Description = stream.ReadString(),
                Name = stream.ReadString(),
                OwnerId = stream.ReadInt32(),
                PositionId = stream.ReadInt32()
             };
        }
       private static PositionDtoCollection ReadPositionDtoCollection(DeserializationStream stream)
        {
            return new PositionDtoCollection()
            {
                Positions = stream.ReadNullableArray(ReadPositionDto)
            };
        }
    }
}
