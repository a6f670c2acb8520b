/*
 * Turns a logical-sensor slice into bytes and back by running the held writer or reader over a
 * MemoryStream wrapped in an Olap writer or reader. Input of another slice type, or null bytes,
 * yields null instead of an exception.
 */
using System.IO;
using Scout.Plugins.Core.Olap.Core.DataSlicing.Sensors.LogicalSensors.Serialization.Obsolete;
using Scout.Plugins.Core.Olap.DataSlicing;
using Scout.Plugins.Core.Olap.DataSlicing.Serialization.Obsolete;


namespace Scout.Plugins.Core.Olap.Core.DataSlicing.Sensors.LogicalSensors.Serialization
{
	public class LogicalSensorSliceSerializer : ISliceDataSerializer
	{
		private readonly LogicalSensorSliceReader _reader = new LogicalSensorSliceReader();
		private readonly LogicalSensorSliceWriter _writer = new LogicalSensorSliceWriter();


		public byte[] SerializeSliceData(SliceTimestamp sliceTimestamp, ISliceData sliceData)
		{
			var slice = sliceData as LogicalSensorSlice;

			if (slice == null)
			{
				return null;
			}

			using (MemoryStream stream = new MemoryStream())
			{
				using (var writer = new OlapWriter(stream))
				{
					_writer.Write(writer, sliceTimestamp, slice);
				}

				// The writer's using block ends first, so the writer is finished with the stream
				// before the buffer is copied out.
				return stream.ToArray();
			}
		}

		public ISliceData DeserializeSliceData(SliceTimestamp sliceTimestamp, byte[] data)
		{
			if (data == null)
			{
				return null;
			}

			using (var stream = new MemoryStream(data))
			{
				using (var reader = new OlapReader(stream))
				{
					return _reader.Read(reader, sliceTimestamp);
				}
			}
		}
	}
}
