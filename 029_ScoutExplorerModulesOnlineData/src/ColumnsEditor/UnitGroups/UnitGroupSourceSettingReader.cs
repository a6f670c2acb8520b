/*
 * Deserializes a UnitGroupSourceSetting in the field order the writer uses: an Int32 version, the
 * source as one byte, then the FirstChangeToServerHandled flag.
 */
using System.Runtime.Serialization;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Client.UnitGroupSources;

namespace Scout.Explorer.Modules.OnlineData.ColumnsEditor.UnitGroups
{
    public class UnitGroupSourceSettingReader : ICustomReader<UnitGroupSourceSetting>
    {
        public UnitGroupSourceSetting Read(DeserializationStream stream)
        {
            var version = stream.ReadInt32();

            // Only the writer's current version constant is accepted, so data stored under any
            // other version number throws instead of being read.
            if (version != UnitGroupSourceSettingWriter.Version)
            {
                throw new SerializationException($"Unexpected version value while deserializing UnitGroupSourceSetting: {version}");
            }
            
            // Casting a byte to the enum does not check that the value is defined.
            var unitGroupSource = (UnitGroupSource)stream.ReadByte();
            var firstChangeToServerHandled = stream.ReadBoolean();

            return new UnitGroupSourceSetting {UnitGroupSource = unitGroupSource, FirstChangeToServerHandled = firstChangeToServerHandled};
        }
    }
}
