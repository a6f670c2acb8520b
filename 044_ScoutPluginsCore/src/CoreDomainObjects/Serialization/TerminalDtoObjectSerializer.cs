/*
 * Lets TerminalDto payloads be read and written through the object-typed reader and writer
 * interfaces that a domain object serializer returns. The serializer builds one reader and one
 * writer when it is created and returns those same instances on every call. Both delegate to the
 * unit reader and writer, cast to their TerminalDto interfaces.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.DomainObjects.Serialization;
using Scout.Plugins.Core.Terminals;
using Scout.Plugins.Core.Units.Serialization;

namespace Scout.Plugins.Core.CoreDomainObjects.Serialization
{
    public class TerminalDtoObjectSerializer : IDomainObjectSerializer
    {
        private readonly TerminalDtoObjectReader _terminalDtoObjectReader = new TerminalDtoObjectReader();
        private readonly TerminalDtoObjectWriter _terminalDtoObjectWriter = new TerminalDtoObjectWriter();

        public ICustomReader<object> GetReader()
        {
            return _terminalDtoObjectReader;
        }

        public ICustomWriter<object> GetWriter()
        {
            return _terminalDtoObjectWriter;
        }
    }

    public class TerminalDtoObjectReader : ICustomReader<object>
    {
        public object Read(DeserializationStream stream)
        {
            return ((ICustomReader<TerminalDto>)_unitDtoReader).Read(stream);
        }

        private readonly UnitsReader _unitDtoReader = new UnitsReader();
    }

    public class TerminalDtoObjectWriter : ICustomWriter<object>
    {
        /// <summary>
        /// The as cast hands any argument that is not a TerminalDto to the unit writer as null.
        /// </summary>
        public void Write(SerializationStream stream, object data)
        {
            ((ICustomWriter<TerminalDto>)_unitDtoWriter).Write(stream, data as TerminalDto);
        }

        private readonly UnitsWriter _unitDtoWriter = new UnitsWriter();
    }
}
