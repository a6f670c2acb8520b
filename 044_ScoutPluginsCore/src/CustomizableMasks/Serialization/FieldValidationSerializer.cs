/*
 * Creates one reader and one writer in the constructor and returns those same instances from every
 * GetReader and GetWriter call, each exposed through its ICustomData interface.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.DomainObjectCustomData;
using Scout.Plugins.Core.DomainObjectCustomData.Serialization;

namespace Scout.Plugins.Core.CustomizableMasks.Serialization
{
    public class FieldValidationSerializer : ICustomDataSerializer
    {
        private readonly FieldValidationReader _reader;
        private readonly FieldValidationWriter _writer;

        public FieldValidationSerializer()
        {
            _reader = new FieldValidationReader();
            _writer = new FieldValidationWriter();
        }

        public ICustomReader<ICustomData> GetReader()
        {
            return _reader;
        }

        public ICustomWriter<ICustomData> GetWriter()
        {
            return _writer;
        }
    }
}
