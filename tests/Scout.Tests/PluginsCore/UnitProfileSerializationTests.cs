using System.Collections.Generic;
using System.Linq;
using Scout.Platform.Library;
using Scout.Platform.Library.BinarySerialization;
using Scout.Plugins.Core.UnitProfiles.V1;
using Scout.Plugins.Core.UnitProfiles.V1.Serialization;
using Xunit;

namespace Scout.Tests.PluginsCore
{
    public class UnitProfileSerializationTests
    {
        [Fact]
        public void UnitProfilesToSaveRoundTripWithTheirProperties()
        {
            // HttpUnitProfileClientRepository sends the profiles to save in the binary string form
            // of UnitProfileWriter, which UnitProfileReader reads.
            var properties = new PropertyContainer(new Dictionary<string, string> { { "name", "Трактор 7" }, { "typeid", "12" } });
            var request = new UnitProfilesUpsertRequestV1(new[] { new UnitProfileDtoV1(42, properties), new UnitProfileDtoV1(43, new PropertyContainer()) });

            var text = BinarySerializer.SerializeString<UnitProfilesUpsertRequestV1>(new UnitProfileWriter(), request);
            var read = BinarySerializer.DeserializeString<UnitProfilesUpsertRequestV1>(new UnitProfileReader(), text);

            Assert.Equal(new[] { 42, 43 }, read.UnitProfileDtos.Select(profile => profile.UnitId));
            Assert.Equal("Трактор 7", read.UnitProfileDtos[0].Properties.GetString("name"));
            Assert.Equal(12, read.UnitProfileDtos[0].Properties.GetInt32("typeid"));
        }
    }
}
