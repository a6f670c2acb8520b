/*
 * Exposes the terminal profile reader and writer through the object-typed interfaces that a domain
 * object serializer must return. GetReader and GetWriter return the same two instances every time;
 * these are created when the serializer is built. Reading casts the typed reader to its
 * TerminalProfileDto interface and returns the result as object.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.DomainObjects.Serialization;
using Scout.Plugins.Core.TerminalProfiles;
using Scout.Plugins.Core.TerminalProfiles.Serialization;


namespace Scout.Plugins.Core.CoreDomainObjects.Serialization
{
    public class TerminalProfileDtoObjectSerializer : IDomainObjectSerializer
    {
        private readonly TerminalProfileDtoObjectReader _reader = new TerminalProfileDtoObjectReader();
        private readonly TerminalProfileDtoObjectWriter _writer = new TerminalProfileDtoObjectWriter();

        public ICustomReader<object> GetReader()
        {
            return _reader;
        }

        public ICustomWriter<object> GetWriter()
        {
            return _writer;
        }
    }

    public class TerminalProfileDtoObjectReader : ICustomReader<object>
    {
        public object Read(DeserializationStream stream)
        {
            return ((ICustomReader<TerminalProfileDto>)_terminalProfilesReader).Read(stream);
        }

        private readonly TerminalProfilesReader _terminalProfilesReader = new TerminalProfilesReader();
    }

    public class TerminalProfileDtoObjectWriter : ICustomWriter<object>
    {
        /// <summary>
        /// Because this uses as, an object of any other type is passed on as null instead of
        /// raising a cast error here.
        /// </summary>
        public void Write(SerializationStream stream, object data)
        {
            ((ICustomWriter<TerminalProfileDto>)_terminalProfilesWriter).Write(stream, data as TerminalProfileDto);
        }

        private readonly TerminalProfilesWriter _terminalProfilesWriter = new TerminalProfilesWriter();
    }
}
