using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Scout.Platform.Library;
using Scout.Platform.Library.BinarySerialization;
using Xunit;

namespace Scout.Tests.Platform
{
    public class BinarySerializerTests
    {
        /// <summary>
        /// A message of the shape 044's unit-profile messages have: an id and a property bag.
        /// </summary>
        private sealed class Profile
        {
            public int Id;
            public PropertyContainer Properties;
            public byte ReadVersion;
        }

        private sealed class ProfileSerializer : IBinaryStreamWriter<Profile>, IBinaryStreamReader<Profile>
        {
            public byte Version => 3;

            public void Write(BinaryWriteStream stream, Profile data)
            {
                stream.WriteInt32(data.Id);
                stream.WriteProperties(data.Properties);
            }

            public Profile Read(BinaryReadStream stream, byte version)
            {
                return new Profile { Id = stream.ReadInt32(), Properties = stream.ReadProperties(), ReadVersion = version };
            }
        }

        [Fact]
        public void ClassWithPropertiesRoundTripsAndReaderGetsWriterVersion()
        {
            var editor = new PropertyContainerEditor();
            editor.SetString("name", "Трактор 7");
            editor.SetInt32("typeid", 12);
            editor.SetDateTimeUtc("created", new DateTime(2025, 12, 31, 23, 59, 58, DateTimeKind.Utc));
            var serializer = new ProfileSerializer();

            var text = BinarySerializer.SerializeString(serializer, new Profile { Id = 42, Properties = editor.ToContainer() });
            var read = BinarySerializer.DeserializeString(serializer, text);

            Assert.Equal(42, read.Id);
            Assert.Equal(3, read.ReadVersion);
            Assert.Equal("Трактор 7", read.Properties.GetString("name"));
            Assert.Equal(12, read.Properties.GetInt32("typeid"));
            Assert.Equal(new DateTime(2025, 12, 31, 23, 59, 58, DateTimeKind.Utc), read.Properties.GetDateTimeUtc("created"));
            Assert.Null(BinarySerializer.Deserialize(serializer, BinarySerializer.Serialize<Profile>(serializer, null)));
        }

        [Fact]
        public void PropertiesRoundTripDroppingNullValues()
        {
            var source = new Dictionary<string, string> { { "a", "1" }, { "empty", "" }, { "gone", null } };

            var read = BinarySerializer.DeserializeProperties(BinarySerializer.SerializeProperties(new PropertyContainer(source)));

            Assert.Equal(new[] { "a", "empty" }, read.Keys.OrderBy(k => k));
            Assert.Equal("", read["empty"]);
            Assert.Null(BinarySerializer.DeserializeProperties(BinarySerializer.SerializeProperties(null)));
        }

        [Fact]
        public void LongLengthPrefixesRoundTrip()
        {
            // 300 entries need the two-byte count prefix, a 70000-byte value the four-byte one.
            var source = Enumerable.Range(0, 300).ToDictionary(i => "k" + i, i => i.ToString());
            source["big"] = new string('x', 70000);

            var read = BinarySerializer.DeserializeProperties(BinarySerializer.SerializeProperties(new PropertyContainer(source)));

            Assert.Equal(301, read.Count);
            Assert.Equal("299", read["k299"]);
            Assert.Equal(70000, read["big"].Length);
        }

        [Fact]
        public void NestedPropertiesRoundTripThroughTheEditor()
        {
            var inner = new PropertyContainer(new Dictionary<string, string> { { "sensor", "fuel" } });
            var editor = new PropertyContainerEditor();
            editor.SetNestedProperties("nested", inner);

            var read = editor.ToContainer().GetNestedProperties("nested");

            Assert.Equal("fuel", read.GetString("sensor"));
        }

        [Fact]
        public void TruncatedDataIsASerializationError()
        {
            var bytes = BinarySerializer.SerializeProperties(new PropertyContainer(new Dictionary<string, string> { { "key", "value" } }));

            Assert.Throws<SerializationException>(() => BinarySerializer.DeserializeProperties(bytes.Take(bytes.Length - 2).ToArray()));
        }
    }
}
