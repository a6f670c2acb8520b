/*
 * Adapts the track period statistics reader and writer to the ISliceDataSerializer contract,
 * turning a slice into a byte array and back through in-memory streams. The imported namespaces
 * select the Obsolete reader, writer, OlapReader and OlapWriter, so this serializer produces and
 * accepts that layout.
 */
using System.IO;
using Scout.Plugins.Core.Olap.Core.DataSlicing.TrackPeriodStatistics.Serialization.Obsolete;
using Scout.Plugins.Core.Olap.DataSlicing;
using Scout.Plugins.Core.Olap.DataSlicing.Serialization.Obsolete;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.TrackPeriodStatistics.Serialization
{
	public class TrackPeriodStatisticsSliceSerializer : ISliceDataSerializer
	{
		private readonly TrackPeriodStatisticsSliceReader _reader =
			new TrackPeriodStatisticsSliceReader();

		private readonly TrackPeriodStatisticsSliceWriter _writer =
			new TrackPeriodStatisticsSliceWriter();

		public byte[] SerializeSliceData(SliceTimestamp sliceTimestamp, ISliceData sliceData)
		{
			// Slice data of any other type, or null, yields null instead of bytes.
			var slice = sliceData as TrackPeriodStatisticsSlice;
			if (slice == null)
				return null;

			using (var stream = new MemoryStream())
			{
				// The writer's using block closes before ToArray, so the writer is disposed before
				// the bytes are copied. MemoryStream.ToArray works even on a closed stream.
				using (var writer = new OlapWriter(stream))
					_writer.Write(writer, sliceTimestamp, slice);

				return stream.ToArray();
			}
		}

		public ISliceData DeserializeSliceData(SliceTimestamp sliceTimestamp, byte[] data)
		{
			// Null bytes give null, and a wrong version byte makes the reader throw
			// SerializationException.
			if (data == null)
				return null;

			using (var stream = new MemoryStream(data))
			{
				using (var reader = new OlapReader(stream))
					return _reader.Read(reader, sliceTimestamp);
			}
		}
	}
}
