/*
 * Encodes the custom terminal command types into a SerializationStream, the inverse of
 * CustomTerminalCommandsReader. Each public Write overload does nothing when the stream is null.
 * Otherwise it hands the object to WriteNullableClass with a private static field writer, leaving
 * a null object to that helper. Field writers emit values in a fixed order with no names or tags,
 * and the reader must follow that order position by position.
 */
using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.CustomTerminalCommands.Serialization
{
    public sealed class CustomTerminalCommandsWriter : ICustomWriter<CustomTerminalCommandDtoCollection>,
        ICustomWriter<CustomTerminalCommandDto>,
        ICustomWriter<CustomTerminalCommandCreationRequest>,
        ICustomWriter<CustomTerminalCommandUpdateRequest>,
        ICustomWriter<CustomTerminalCommandUpdateListsByTerminalRequest>,
        ICustomWriter<CustomTerminalCommandUpdateListsByTerminalResponse>
    {
        /// <summary>
        /// These overloads are public rather than explicit, so callers choose one by the static
        /// type of data.
        /// </summary>
        public void Write(SerializationStream stream, CustomTerminalCommandDtoCollection data)
        {
            stream?.WriteNullableClass(data, WriteCustomTerminalCommandDtoCollection);
        }

        public void Write(SerializationStream stream, CustomTerminalCommandDto data)
        {
            stream?.WriteNullableClass(data, WriteCustomTerminalCommandDto);
        }

        public void Write(SerializationStream stream, CustomTerminalCommandCreationRequest data)
        {
            stream?.WriteNullableClass(data, WriteCustomTerminalCommandCreationRequest);
        }

        public void Write(SerializationStream stream, CustomTerminalCommandUpdateRequest data)
        {
            // Update requests are written by WriteRetranslationUpdateRequest, whose layout equals
            // the DTO's.
            stream?.WriteNullableClass(data, WriteRetranslationUpdateRequest);
        }

        public void Write(SerializationStream stream, CustomTerminalCommandUpdateListsByTerminalRequest data)
        {
            stream?.WriteNullableClass(data, WriteCustomTerminalCommandUpdateListsByTerminalRequest);
        }

        public void Write(SerializationStream stream, CustomTerminalCommandUpdateListsByTerminalResponse data)
        {
            stream?.WriteNullableClass(data, WriteCustomTerminalCommandUpdateListsByTerminalResponse);
        }

        private static void WriteCustomTerminalCommandDtoCollection(SerializationStream stream,
            CustomTerminalCommandDtoCollection data)
        {
            // Each element reuses the single-DTO writer. The list goes through the nullable
            // collection writer to match ReadNullableCollection on the other side.
            stream.WriteNullableCollection(data.CustomTerminalCommands, WriteCustomTerminalCommandDto);
        }

        private static void WriteCustomTerminalCommandDto(SerializationStream stream, CustomTerminalCommandDto data)
        {
            // Order is DomainId, Name, Command, Description, TerminalId; any change here needs the
            // same change in ReadCustomTerminalCommandDto.
            stream.Write(data.DomainId);
            stream.Write(data.Name);
            stream.Write(data.Command);
            stream.Write(data.Description);
            stream.Write(data.TerminalId);
        }

        private static void WriteCustomTerminalCommandCreationRequest(SerializationStream stream,
            CustomTerminalCommandCreationRequest data)
        {
            // The creation request has no DomainId, so its first value is Name.
            stream.Write(data.Name);
            stream.Write(data.Command);
            stream.Write(data.Description);
            stream.Write(data.TerminalId);
        }

        private static void WriteRetranslationUpdateRequest(SerializationStream stream,
            CustomTerminalCommandUpdateRequest data)
        {
            stream.Write(data.DomainId);
            stream.Write(data.Name);
            stream.Write(data.Command);
            stream.Write(data.Description);
            stream.Write(data.TerminalId);
        }

        private static void WriteCustomTerminalCommandUpdateListsByTerminalRequest(SerializationStream stream,
            CustomTerminalCommandUpdateListsByTerminalRequest data)
        {
            stream.Write(data.TerminalSourceId);
            // The destination id array sits between the source id and the overwrite flag.
            // stream.Write serves as the per-element Int32 writer.
            stream.WriteArray(data.TerminalsDestinationsIds, stream.Write);
            stream.Write(data.OverwriteCommands);
        }

        private static void WriteCustomTerminalCommandUpdateListsByTerminalResponse(SerializationStream stream,
            CustomTerminalCommandUpdateListsByTerminalResponse data)
        {
            // The success array goes first, then failures, the order the reader expects.
            stream.WriteArray(data.SuccessTerminalsIds, stream.Write);
            stream.WriteArray(data.FailureTerminalsIds, stream.Write);
        }
    }
}
