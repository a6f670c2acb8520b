/*
 * Writes position and position-scope objects and their collections to a SerializationStream. Each
 * public Write wraps its value with WriteNullableClass, which handles a null value and otherwise
 * calls the matching private static writer. The collection writers then write their Positions
 * array element by element with the single-item writers. Fields go out in a fixed sequence, so any
 * reader of this format must take them in the same order.
 */
namespace Scout.Plugins.Core.Positions.Serialization
{
    using Scout.Infrastructure.Serialization;
    using Scout.Plugins.Core.Scopes;

    public class PositionsWriter : ICustomWriter<PositionScopesDto>,
                                   ICustomWriter<PositionScopesDtoCollection>,
                                   ICustomWriter<PositionDto>,
                                   ICustomWriter<PositionDtoCollection>
    {
        public void Write(SerializationStream stream, PositionScopesDto data)
        {
            stream.WriteNullableClass(data, WritePositionScopesDto);
        }

        public void Write(SerializationStream stream, PositionScopesDtoCollection data)
        {
            stream.WriteNullableClass(data, WritePositionScopeDtoCollection);
        }

        public void Write(SerializationStream stream, PositionDto data)
        {
            stream.WriteNullableClass(data, WritePositionDto);
        }

        public void Write(SerializationStream stream, PositionDtoCollection data)
        {
            stream.WriteNullableClass(data, WritePositionDtoCollection);
        }

        private static void WritePositionScopesDto(SerializationStream stream, PositionScopesDto positionScopesDto)
        {
            stream.Write(positionScopesDto.PositionId);
            // A null ScopeIds is written as an empty array, so after reading, null and empty scope
            // lists look the same.
            stream.WriteArray(positionScopesDto.ScopeIds ?? new int[0], stream.Write);
        }

        private static void WritePositionScopeDtoCollection(SerializationStream stream, PositionScopesDtoCollection data)
        {
            stream.WriteNullableArray(data.Positions, WritePositionScopesDto);
        }

        private static void WritePositionDto(SerializationStream stream, PositionDto data)
        {
            // The order here differs from WritePositionScopesDto, because PositionId comes last,
            // not first.
            stream.Write(data.Assigned);
            stream.Write(data.Description);
            stream.Write(data.Name);
            stream.Write(data.OwnerId);
            stream.Write(data.PositionId);
        }

        private static void WritePositionDtoCollection(SerializationStream stream, PositionDtoCollection data)
        {
            stream.WriteNullableArray(data.Positions, WritePositionDto);
        }
    }
}
