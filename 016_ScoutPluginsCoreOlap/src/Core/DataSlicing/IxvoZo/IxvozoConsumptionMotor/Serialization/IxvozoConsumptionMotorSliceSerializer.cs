/*
 * Turns an IxvozoConsumptionMotorSlice into a byte array and back. The byte layout comes from the
 * version-1 reader and writer in the Obsolete namespace, which this class reaches through aliases.
 * Each call wraps a MemoryStream in an OlapWriter or OlapReader and hands it to the shared reader
 * or writer instance. Input of any other slice type serializes to null, and a null array
 * deserializes to null.
 */
using System.IO;
using Scout.Plugins.Core.Olap.Core.DataSlicing.IxvoZo.IxvozoConsumptionMotor.Serialization.Obsolete;
using Scout.Plugins.Core.Olap.DataSlicing;
using Scout.Plugins.Core.Olap.DataSlicing.Serialization.Obsolete;
using IxvozoConsumptionMotorSliceReaderObsolete = Scout.Plugins.Core.Olap.Core.DataSlicing.IxvoZo.IxvozoConsumptionMotor.Serialization.Obsolete.IxvozoConsumptionMotorSliceReader;
using IxvozoConsumptionMotorSliceWriterObsolete = Scout.Plugins.Core.Olap.Core.DataSlicing.IxvoZo.IxvozoConsumptionMotor.Serialization.Obsolete.IxvozoConsumptionMotorSliceWriter;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.IxvoZo.IxvozoConsumptionMotor.Serialization
{
  public class IxvozoConsumptionMotorSliceSerializer : ISliceDataSerializer
  {
    public byte[] SerializeSliceData(SliceTimestamp sliceTimestamp, ISliceData sliceData)
    {
      // The 'as' cast turns both null and any other ISliceData type into null, so the method
      // returns null for both rather than throwing.
      var data = sliceData as IxvozoConsumptionMotorSlice;
      if (data == null)
        return null;

      using (var stream = new MemoryStream())
      {
        // The inner using closes the writer before the array is copied, so everything it wrote has
        // reached the stream. MemoryStream.ToArray still works after the stream is closed.
        using (var writer = new OlapWriter(stream))
          _writer.Write(writer, sliceTimestamp, data);

        return stream.ToArray();
      }
    }

    public ISliceData DeserializeSliceData(SliceTimestamp sliceTimestamp, byte[] data)
    {
      if (data == null)
        return null;

      using (var stream = new MemoryStream(data))
      {
        // A version byte other than 1 makes the reader throw SerializationException, and that
        // exception passes through this method.
        using (var reader = new OlapReader(stream))
          return _reader.Read(reader, sliceTimestamp);
      }
    }

    /// <summary>
    /// One reader and one writer are created per serializer and reused for every call. Neither
    /// keeps state between calls.
    /// </summary>
    private readonly IxvozoConsumptionMotorSliceReaderObsolete _reader =
      new IxvozoConsumptionMotorSliceReaderObsolete();

    private readonly IxvozoConsumptionMotorSliceWriterObsolete _writer =
      new IxvozoConsumptionMotorSliceWriterObsolete();
  }
}
