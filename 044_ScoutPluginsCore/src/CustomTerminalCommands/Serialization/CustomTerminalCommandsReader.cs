/*
 * Decodes the custom terminal command types from a DeserializationStream, with one explicit
 * ICustomReader implementation per type. Each entry returns null when the stream itself is null;
 * otherwise it passes a private static field reader to ReadNullableClass, mirroring
 * WriteNullableClass in CustomTerminalCommandsWriter. The stream carries no field names, so the
 * field readers consume values in exactly the order the writer emits them. Reordering or adding a
 * field on only one side shifts every later read. The collection reader reuses the single-DTO
 * reader for each element, so both share one layout.
 */
using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.CustomTerminalCommands.Serialization
{
    public sealed class CustomTerminalCommandsReader : ICustomReader<CustomTerminalCommandDtoCollection>,
        ICustomReader<CustomTerminalCommandDto>,
        ICustomReader<CustomTerminalCommandCreationRequest>,
        ICustomReader<CustomTerminalCommandUpdateRequest>,
        ICustomReader<CustomTerminalCommandUpdateListsByTerminalRequest>,
        ICustomReader<CustomTerminalCommandUpdateListsByTerminalResponse>
    {
        /// <summary>
        /// The class implements Read for six types, so this one is reachable only through the
        /// ICustomReader&lt;CustomTerminalCommandDtoCollection&gt; interface.
        /// </summary>
        CustomTerminalCommandDtoCollection ICustomReader<CustomTerminalCommandDtoCollection>.
            Read(DeserializationStream stream)
        {
            // The null-conditional makes a null stream yield null instead of throwing.
            return stream?.ReadNullableClass(ReadCustomTerminalCommandDtoCollection);
        }

        CustomTerminalCommandDto ICustomReader<CustomTerminalCommandDto>.Read(DeserializationStream stream)
        {
            return stream?.ReadNullableClass(ReadCustomTerminalCommandDto);
        }
        
        CustomTerminalCommandCreationRequest ICustomReader<CustomTerminalCommandCreationRequest>.
            Read(DeserializationStream stream)
        {
            return stream?.ReadNullableClass(ReadCustomTerminalCommandCreationRequest);
        }
        
        CustomTerminalCommandUpdateRequest ICustomReader<CustomTerminalCommandUpdateRequest>.
            Read(DeserializationStream stream)
        {
            return stream?.ReadNullableClass(ReadCustomTerminalCommandUpdateRequest);
        }
        
        CustomTerminalCommandUpdateListsByTerminalRequest ICustomReader<CustomTerminalCommandUpdateListsByTerminalRequest>
            .Read(DeserializationStream stream)
        {
            return stream?.ReadNullableClass(ReadCustomTerminalCommandUpdateListsByTerminalRequest);
        }

        CustomTerminalCommandUpdateListsByTerminalResponse
            ICustomReader<CustomTerminalCommandUpdateListsByTerminalResponse>.Read(DeserializationStream stream)
        {
            return stream?.ReadNullableClass(ReadCustomTerminalCommandUpdateListsByTerminalResponse);
        }

        private static CustomTerminalCommandDtoCollection ReadCustomTerminalCommandDtoCollection(
            DeserializationStream stream)
        {
            // The inner list is read as a nullable collection, so the wrapper can hold a null
            // CustomTerminalCommands when a null list was written.
            return new CustomTerminalCommandDtoCollection(stream.ReadNullableCollection(ReadCustomTerminalCommandDto));
        }
        
        private static CustomTerminalCommandDto ReadCustomTerminalCommandDto(DeserializationStream stream)
        {
            // Layout is an Int32 domain id, three strings (name, command, description), then an
            // Int32 terminal id. The update request uses the identical layout.
            var domainId = stream.ReadInt32();
            var name = stream.ReadString();
            var command = stream.ReadString();
            var description = stream.ReadString();
            var terminalId = stream.ReadInt32();

            return new CustomTerminalCommandDto(domainId, name, command, description, terminalId);
        }
        
        private static CustomTerminalCommandCreationRequest ReadCustomTerminalCommandCreationRequest(
            DeserializationStream stream)
        {
            // Same as the DTO layout, minus the leading domain id.
            var name = stream.ReadString();
            var command = stream.ReadString();
            var description = stream.ReadString();
            var terminalId = stream.ReadInt32();

            return new CustomTerminalCommandCreationRequest(name, command, description, terminalId);
        }
        
        private static CustomTerminalCommandUpdateRequest ReadCustomTerminalCommandUpdateRequest(
            DeserializationStream stream)
        {
            var domainId = stream.ReadInt32();
            var name = stream.ReadString();
            var command = stream.ReadString();
            var description = stream.ReadString();
            var terminalId = stream.ReadInt32();

            return new CustomTerminalCommandUpdateRequest(domainId, name, command, description, terminalId);
        }
        
        private static CustomTerminalCommandUpdateListsByTerminalRequest
            ReadCustomTerminalCommandUpdateListsByTerminalRequest(DeserializationStream stream)
        {
            var terminalSourceId = stream.ReadInt32();
            // ReadArray takes stream.ReadInt32 as its per-element reader. The overwrite flag comes
            // after the array, so the whole array must be read first.
            var terminalsDestinationsIds = stream.ReadArray(stream.ReadInt32);
            var overwriteCommands = stream.ReadBoolean();

            return new CustomTerminalCommandUpdateListsByTerminalRequest(terminalSourceId,
                terminalsDestinationsIds, overwriteCommands);
        }

        private static CustomTerminalCommandUpdateListsByTerminalResponse
            ReadCustomTerminalCommandUpdateListsByTerminalResponse(DeserializationStream stream)
        {
            // Success ids precede failure ids, matching the writer; swapping the two reads would
            // flip Result.
            var successTerminalsIds = stream.ReadArray(stream.ReadInt32);
            var failureTerminalsIds = stream.ReadArray(stream.ReadInt32);

            return new CustomTerminalCommandUpdateListsByTerminalResponse(successTerminalsIds, failureTerminalsIds);
        }
    }
}
