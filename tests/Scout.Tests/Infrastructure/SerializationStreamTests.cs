using System;
using System.Runtime.Serialization;
using Scout.Infrastructure;
using Scout.Infrastructure.Serialization;
using Xunit;

namespace Scout.Tests.Infrastructure
{
    /// <summary>
    /// The stream rules every reader and writer relies on: length prefixes, presence bytes and
    /// three-state booleans.
    /// </summary>
    public class SerializationStreamTests
    {
        private static DeserializationStream ReadBack(Action<SerializationStream> write)
        {
            using (var stream = new SerializationStream())
            {
                write(stream);
                return new DeserializationStream(stream.ToSerializedObject());
            }
        }

        [Theory]
        [InlineData(254)]
        [InlineData(255)]
        [InlineData(65534)]
        [InlineData(65535)]
        public void StringsRoundTripAcrossTheLengthPrefixWidths(int length)
        {
            var text = new string('x', length);

            var reader = ReadBack(stream => { stream.Write(text); stream.Write(42); });

            Assert.Equal(text, reader.ReadString());
            Assert.Equal(42, reader.ReadInt32());
        }

        [Fact]
        public void NullableBooleanKeepsFalseApartFromNull()
        {
            var reader = ReadBack(stream =>
            {
                stream.Write((bool?)true);
                stream.Write((bool?)false);
                stream.Write((bool?)null);
                stream.WriteNullable((int?)null, stream.Write);
                stream.WriteNullable((int?)0, stream.Write);
            });

            Assert.Equal(true, reader.ReadNullableBoolean());
            Assert.Equal(false, reader.ReadNullableBoolean());
            Assert.Null(reader.ReadNullableBoolean());
            Assert.Null(reader.ReadNullable(reader.ReadInt32));
            Assert.Equal(0, reader.ReadNullable(reader.ReadInt32));
            Assert.False(reader.CanRead());
        }

        [Fact]
        public void UnparsableVersionTextReadsAsEmptyVersionAndKeepsTheStreamInStep()
        {
            var reader = ReadBack(stream => { stream.Write("not a version"); stream.Write("next"); });

            Assert.Equal(new ScoutVersion(), reader.ReadVersion());
            Assert.Equal("next", reader.ReadString());
        }

        [Fact]
        public void UnknownLengthPrefixIsRefused()
        {
            var reader = ReadBack(stream => { stream.Write((byte)3); stream.Write((byte)1); });

            Assert.Throws<SerializationException>(() => reader.ReadString());
        }
    }
}
