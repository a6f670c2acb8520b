/*
 * Builds a binary encoding in an in-memory buffer through a BinaryWriter. ToSerializedObject
 * snapshots the bytes written so far. Strings, byte arrays and collections carry a variable-width
 * length prefix from WriteLength. Optional values carry a presence flag byte before their payload.
 * Composite types are written field by field in a fixed order, and that order is the format, so a
 * reader must consume fields in exactly the same sequence.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Scout.Infrastructure.Devices;
using Scout.Infrastructure.Geo;

namespace Scout.Infrastructure.Serialization
{
	public class SerializationStream : IDisposable
	{
		#region Constants and Fields

		private readonly BinaryWriter _writer;
		private readonly MemoryStream _memoryStream;

		#endregion

		public SerializationStream()
		{
			_memoryStream = new MemoryStream();
			_writer = new BinaryWriter(_memoryStream);
		}

		public SerializedObject ToSerializedObject()
		{
			// Copies all bytes written so far. The stream stays usable, so more writes and later
			// snapshots are possible.
			return SerializedObject.FromByteArray(_memoryStream.ToArray());
		}

		#region IDisposable Members

		public void Dispose()
		{
			_writer.Dispose();
			_memoryStream.Dispose();
		}

		#endregion

		#region Custom Types

		public void WriteNull()
		{
			// A single 0 byte, the same as the "absent" flag that the nullable writers emit.
			_writer.Write(false);
		}

		/// <summary>
		/// Writes the UTF-8 byte count, not the character count, then the bytes. Null and empty
		/// both encode as length 0, so a reader cannot tell them apart. For example, "é" is written
		/// as prefix 1, length 2, then two bytes.
		/// </summary>
		public void Write(string str)
		{
			int length = 0;
			byte[] bytes = null;
			if (!String.IsNullOrEmpty(str))
			{
				bytes = Encoding.UTF8.GetBytes(str);
				length = bytes.Length;
			}

			WriteLength(length);

			if (bytes != null && bytes.Length > 0)
			{
				_writer.Write(bytes);
			}
		}

		public void Write(Guid guid)
		{
			// A Guid's 16 bytes go through the length-prefixed array writer, so each Guid takes 18
			// bytes: 1, 16, then the data.
			byte[] bytes = guid.ToByteArray();
			Write(bytes);
		}

		public void Write(byte[] array)
		{
			// Null and empty arrays both encode as a zero length with no data bytes.
			int length = array != null ? array.Length : 0;

			WriteLength(length);

			if (array != null && array.Length > 0)
			{
				_writer.Write(array);
			}
		}

		/// <summary>
		/// No length prefix; the reader must already know how many bytes to take.
		/// </summary>
		public void WriteRawBytes(byte[] array)
		{
			if (array != null && array.Length > 0)
			{
				_writer.Write(array);
			}
		}

		#region Collections

		public void WriteArray<TItem>(ICollection<TItem> array, Action<SerializationStream, TItem> writeItemAction)
		{
			// A null collection is written as length 0, the same as an empty one. Items follow in
			// enumeration order, each encoded by the callback.
			WriteLength(array != null ? array.Count : 0);

			if (array == null || writeItemAction == null)
			{
				return;
			}

			foreach (TItem item in array)
			{
				writeItemAction(this, item);
			}
		}

		/// <summary>
		/// Same layout as the other WriteArray overload; the callback just does not receive the
		/// stream.
		/// </summary>
		public void WriteArray<TItem>(ICollection<TItem> array, Action<TItem> writeItemAction)
		{
			WriteLength(array != null ? array.Count : 0);

			if (array == null || writeItemAction == null)
			{
				return;
			}

			foreach (TItem item in array)
			{
				writeItemAction(item);
			}
		}

		public void WriteNullableArray<TItem>(ICollection<TItem> array, Action<SerializationStream, TItem> writeItemAction)
			where TItem : class
		{
			// Each element is preceded by its own presence flag, so null elements survive, for
			// example a 1 flag and payload for an item and a single 0 byte for a null.
			WriteLength(array != null ? array.Count : 0);

			if (array == null || writeItemAction == null)
			{
				return;
			}

			foreach (TItem item in array)
			{
				WriteNullableClass(item, writeItemAction);
			}
		}

		public void WriteNullableArray<TItem>(ICollection<TItem> array, Action<TItem> writeItemAction)
			where TItem : class
		{
			WriteLength(array != null ? array.Count : 0);

			if (array == null || writeItemAction == null)
			{
				return;
			}

			foreach (TItem item in array)
			{
				WriteNullableClass(item, writeItemAction);
			}
		}

		/// <summary>
		/// Same layout as WriteArray, for read-only collections.
		/// </summary>
		public void WriteCollection<TItem>(IReadOnlyCollection<TItem> array, Action<SerializationStream, TItem> writeItemAction)
		{
			WriteLength(array != null ? array.Count : 0);

			if (array == null || writeItemAction == null)
			{
				return;
			}

			foreach (TItem item in array)
			{
				writeItemAction(this, item);
			}
		}

		public void WriteCollection<TItem>(IReadOnlyCollection<TItem> array, Action<TItem> writeItemAction)
		{
			WriteLength(array != null ? array.Count : 0);

			if (array == null || writeItemAction == null)
			{
				return;
			}

			foreach (TItem item in array)
			{
				writeItemAction(item);
			}
		}

		/// <summary>
		/// Read-only counterpart of WriteNullableArray, with a presence flag per element.
		/// </summary>
		public void WriteNullableCollection<TItem>(IReadOnlyCollection<TItem> array, Action<SerializationStream, TItem> writeItemAction)
			where TItem : class
		{
			WriteLength(array != null ? array.Count : 0);

			if (array == null || writeItemAction == null)
			{
				return;
			}

			foreach (TItem item in array)
			{
				WriteNullableClass(item, writeItemAction);
			}
		}

		public void WriteNullableCollection<TItem>(IReadOnlyCollection<TItem> array, Action<TItem> writeItemAction)
			where TItem : class
		{
			WriteLength(array != null ? array.Count : 0);

			if (array == null || writeItemAction == null)
			{
				return;
			}

			foreach (TItem item in array)
			{
				WriteNullableClass(item, writeItemAction);
			}
		}

		#endregion

		#region Location and Navigation

		public void Write(Area area)
		{
			// Order is north, west, south, east, with each coordinate written through its own
			// Write overload.
			Write(area.NorthLatitude);
			Write(area.WestLongitude);
			Write(area.SouthLatitude);
			Write(area.EastLongitude);
		}

		public void Write(Location location)
		{
			Write(location.Latitude);
			Write(location.Longitude);
		}

		/// <summary>
		/// Each prefix code also equals the byte width of the length value that follows it.
		/// </summary>
		protected const byte BYTE_LENGTH_PREFIX = 1;
		protected const byte USHORT_LENGTH_PREFIX = 2;
		protected const byte UINT_LENGTH_PREFIX = 4;

		public void WriteLength(int? value)
		{
			// A null length writes only a 0 prefix byte, a code that matches none of the three
			// widths.
			if (value == null)
			{
				Write((byte)0);
				return;
			}

			// Negative values are clamped to 0.
			if (value < 0)
			{
				value = 0;
			}

			byte type = BYTE_LENGTH_PREFIX;
			// Thresholds are inclusive, so 255 already moves to the two-byte form. One byte covers
			// 0 to 254 and two bytes cover 255 to 65534. For example, 200 gives [1][200], 255
			// gives [2] plus two bytes, and 70000 gives [4] plus four bytes.
			if (value >= byte.MaxValue)
			{
				type = USHORT_LENGTH_PREFIX;
			}

			if (value >= ushort.MaxValue)
			{
				type = UINT_LENGTH_PREFIX;
			}

			// Writes byte-lenght prefix.
			Write(type);

			switch (type)
			{
				case BYTE_LENGTH_PREFIX:
					Write((byte)value);
					break;

				case USHORT_LENGTH_PREFIX:
					Write((UInt16)value);
					break;

				// Reached only for UINT_LENGTH_PREFIX.
				default:
					Write((UInt32)value);
					break;
			}
		}

		/// <summary>
		/// Each optional field gets a presence flag and then its value. HardwareValidation uses the
		/// three-state byte encoding. The navigation system type is cast to one byte, so its
		/// numeric value must fit in 0 to 255.
		/// </summary>
		public void Write(Navigation navigation)
		{
			WriteNullable(navigation.Location, Write);
			WriteNullable(navigation.AltitudeM, Write);
			WriteNullable(navigation.Angle, Write);
			WriteNullable(navigation.SpeedKmh, Write);
			WriteNullableBoolean(navigation.HardwareValidation);
			WriteNullable(navigation.SatellitesCount, Write);
			Write((byte)navigation.NavigationSystemType);
		}

		public void Write(DeviceId deviceId)
		{
			// Serial ID first, then device type.
			Write(deviceId.SerialId);
			Write(deviceId.DeviceType);
		}

		/// <summary>
		/// Writes <paramref name="value"/> as its implementation specified in <paramref name="valueType"/>.
		/// </summary>
		public void Write(ValueType value, ClrType valueType)
		{
			// Presence flag, then the value encoded according to valueType by ClrTypeHelper.
			Write(value != null);
			if (value != null)
			{
				ClrTypeHelper.WriteClrType(this, valueType, value);
			}
		}

		public void Write(ScoutVersion version)
		{
			// Stored as its string form through the length-prefixed UTF-8 string writer.
			Write(version.ToString());
		}

		public void Write(ScoutId scoutId)
		{
			// Id first, then version.
			Write(scoutId.Id);
			Write(scoutId.Version);
		}

		public void Write(ScoutColor scoutColor)
		{
			// Channel order is alpha, red, green, blue.
			Write(scoutColor.Alpha);
			Write(scoutColor.Red);
			Write(scoutColor.Green);
			Write(scoutColor.Blue);
		}

		public void WriteNullable<T>(T? value, Action<SerializationStream, T> writeValueMethod) where T : struct
		{
			// Writes a 1 byte and then the value, or a single 0 byte when empty.
			Write(value != null);
			if (value != null)
			{
				writeValueMethod(this, value.Value);
			}
		}

		public void WriteNullable<T>(T? value, Action<T> writeValueMethod) where T : struct
		{
			Write(value != null);
			if (value != null)
			{
				writeValueMethod(value.Value);
			}
		}

		public void WriteNullableClass<T>(T value, Action<T> writeValueMethod) where T : class
		{
			Write(value != null);
			if (value != null)
			{
				writeValueMethod(value);
			}
		}

		public void WriteNullableClass<T>(T value, Action<SerializationStream, T> writeValueMethod) where T : class
		{
			Write(value != null);
			if (value != null)
			{
				writeValueMethod(this, value);
			}
		}

		/// <summary>
		/// When present, the layout is flag, then the version byte, then the payload. When absent,
		/// only the 0 flag is written.
		/// </summary>
		public void WriteNullableClassWithVersion<T>(T value, byte version, Action<SerializationStream, T> writeValueMethod) where T : class
		{
			Write(value != null);
			if (value != null)
			{
				Write(version);
				writeValueMethod(this, value);
			}
		}
		#endregion

		#region Primitives

		public void Write(byte value)
		{
			_writer.Write(value);
		}

		public void Write(bool? value)
		{
			// Encoded as 0 for null, 1 for true and 2 for false. This differs from Write(bool),
			// which writes 0 for false.
			byte encoded = (byte)(value == null ? 0 : (value.Value ? 1 : 2));
			_writer.Write(encoded);
		}

		public void Write(sbyte value)
		{
			_writer.Write(value);
		}

		public void Write(short value)
		{
			_writer.Write(value);
		}

		public void Write(ushort value)
		{
			_writer.Write(value);
		}

		/// <summary>
		/// BinaryWriter writes fixed-width little-endian values, for example four bytes for an int.
		/// </summary>
		public void Write(int value)
		{
			_writer.Write(value);
		}

		public void Write(uint value)
		{
			_writer.Write(value);
		}

		public void Write(long value)
		{
			_writer.Write(value);
		}

		public void Write(ulong value)
		{
			_writer.Write(value);
		}

		public void Write(float value)
		{
			_writer.Write(value);
		}

		public void Write(double value)
		{
			_writer.Write(value);
		}

		public void Write(bool value)
		{
			// One byte: 1 for true, 0 for false.
			_writer.Write(value);
		}

		public void WriteNullableBoolean(bool? value)
		{
			// Same three-state encoding as Write(bool?): 0 for null, 1 for true, 2 for false.
			byte encoded = (byte)(value == null ? 0 : (value.Value ? 1 : 2));
			_writer.Write(encoded);
		}

		public void Write(char value)
		{
			// Encoded with the writer's default UTF-8 encoding, so one char can take more than one
			// byte.
			_writer.Write(value);
		}

		public void Write(DateTime value)
		{
			// Only the ticks are stored as eight bytes; DateTime.Kind is not kept.
			_writer.Write(value.Ticks);
		}

		public void Write(TimeSpan value)
		{
			_writer.Write(value.Ticks);
		}

		public void Write(DateTimeRange value)
		{
			// Begin first, then End, each as ticks.
			Write(value.Begin);
			Write(value.End);
		}

		#endregion

		#endregion
	}
}
