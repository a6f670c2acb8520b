/*
 * Implements ISliceDataSerializer for track speed slices by wrapping a MemoryStream in an
 * OlapWriter or OlapReader and handing the byte layout to a shared writer or reader. Data that is
 * not a TrackSpeedSlice, or a null byte array, yields null instead of an exception.
 */
using System.IO;
using Scout.Infrastructure.Geo;
using Scout.Plugins.Core.Olap.Core.DataSlicing.TrackSpeed.Serialization.Obsolete;
using Scout.Plugins.Core.Olap.DataSlicing;
using Scout.Plugins.Core.Olap.DataSlicing.Serialization.Obsolete;

namespace Scout.Plugins.Core.Olap.Core.DataSlicing.TrackSpeed.Serialization {
	/// <summary>
	///   Speed on track data slice serializer.
	/// </summary>
	public class TrackSpeedSliceSerializer : ISliceDataSerializer {
		public byte[] SerializeSliceData( SliceTimestamp sliceTimestamp, ISliceData sliceData ) {
			var speedSlice = sliceData as TrackSpeedSlice;
			if(speedSlice == null) return null;

			using (var stream = new MemoryStream()) {
				// The inner using disposes the writer before ToArray copies the stream contents.
				using (var writer = new OlapWriter( stream ))
					_writer.Write( writer, sliceTimestamp, speedSlice );
				return stream.ToArray();
			}
		}

		public ISliceData DeserializeSliceData( SliceTimestamp sliceTimestamp, byte[] data ) {
			if(data == null) return null;

			using (var stream = new MemoryStream( data )) {
				using (var reader = new OlapReader( stream ))
					return _reader.Read( reader, sliceTimestamp );
			}
		}

		/// <summary>
		/// One reader and one writer instance serve every call on this serializer.
		/// </summary>
		private readonly TrackSpeedSliceReader _reader = new TrackSpeedSliceReader();
		private readonly TrackSpeedSliceWriter _writer = new TrackSpeedSliceWriter();
	}
}
