/*
 * Turns a NavigationSlice into a byte array and back. The bytes are written through an OlapWriter
 * or read through an OlapReader over a MemoryStream, with NavigationSliceWriter and
 * NavigationSliceReader handling the layout. Other slice types serialize to null, and a null array
 * deserializes to null.
 */
using System.IO;
using Scout.Plugins.Core.Olap.Core.DataSlicing.Navigation.Serialization.Obsolete;
using Scout.Plugins.Core.Olap.DataSlicing;
using Scout.Plugins.Core.Olap.DataSlicing.Serialization.Obsolete;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.Navigation.Serialization
{
  public class NavigationSliceSerializer : ISliceDataSerializer
  {
    public byte[] SerializeSliceData(SliceTimestamp sliceTimestamp, ISliceData sliceData)
    {
      var data = sliceData as NavigationSlice;
      if (data == null)
        return null;

      using (var stream = new MemoryStream())
      {
        // The writer is closed before ToArray runs, and MemoryStream.ToArray still works after the
        // stream is closed.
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
        using (var reader = new OlapReader(stream))
          return _reader.Read(reader, sliceTimestamp);
      }
    }

    /// <summary>
    /// One reader and one writer are shared across all calls on this serializer.
    /// </summary>
    private readonly NavigationSliceReader _reader = new NavigationSliceReader();

    private readonly NavigationSliceWriter _writer = new NavigationSliceWriter();
  }
}
