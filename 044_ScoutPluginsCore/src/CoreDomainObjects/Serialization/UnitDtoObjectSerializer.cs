/*
 * Wraps the unit reader and writer so that UnitDto payloads can be read and written through the
 * object-typed interfaces of a domain object serializer. Each serializer instance owns one reader
 * and one writer, and its getters always return those same instances.
 */
using Scout.Plugins.Core.DomainObjects.Serialization;
using Scout.Plugins.Core.Units;
using Scout.Plugins.Core.Units.Serialization;
using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.CoreDomainObjects.Serialization
{
    public class UnitDtoObjectSerializer : IDomainObjectSerializer
    {
        private readonly UnitDtoObjectReader _unitDtoObjectReader = new UnitDtoObjectReader();
        private readonly UnitDtoObjectWriter _unitDtoObjectWriter = new UnitDtoObjectWriter();

        public ICustomReader<object> GetReader()
        {
            return _unitDtoObjectReader;
        }

        public ICustomWriter<object> GetWriter()
        {
            return _unitDtoObjectWriter;
        }
    }

    public class UnitDtoObjectReader : ICustomReader<object>
    {
        public object Read(DeserializationStream stream)
        {
            return ((ICustomReader<UnitDto>)_unitDtoReader).Read(stream);
        }

        private readonly UnitsReader _unitDtoReader = new UnitsReader();
    }

    public class UnitDtoObjectWriter : ICustomWriter<object>
    {
        /// <summary>
        /// The as cast turns any argument that is not a UnitDto into null before the unit writer
        /// sees it.
        /// </summary>
        public void Write(SerializationStream stream, object data)
        {
            ((ICustomWriter<UnitDto>) _unitDtoWriter).Write(stream, data as UnitDto);
        }

        private readonly UnitsWriter _unitDtoWriter = new UnitsWriter();
    }
}
