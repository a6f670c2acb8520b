/*
 * Builds a binary payload in memory. Callers create a BinaryWriteStream, call its Write methods in
 * a fixed order, then take the bytes with ToByteArray. Every method appends to one BinaryWriter
 * over one MemoryStream, so the byte layout is exactly the call sequence, and a reader must
 * consume fields in the same order. Nullable values and objects get a leading presence marker, and
 * variable-size data gets a WriteLength prefix. Objects or collections written through delegates
 * also carry a version byte.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using JetBrains.Annotations;
using Scout.Platform.Library.Collections;

namespace Scout.Platform.Library.BinarySerialization
{
    /// <summary>
    /// Owns both the BinaryWriter and its backing MemoryStream, and releases them together on
    /// Dispose.
    /// </summary>
    public class BinaryWriteStream : IDisposable
    {
        /// <summary>
        /// Callback that serializes the body of one non-null object; it writes back into the stream
        /// it receives, so nested objects follow the outer object's fields inline.
        /// </summary>
        public delegate void SerializationClassDelegate<in TData>(BinaryWriteStream stream, TData data)
            where TData : class;

        public delegate void SerializationClassDelegate<in TData, in TParam>(BinaryWriteStream stream, TData data,
            TParam param)
            where TData : class;

        public delegate void SerializationClassDelegate<in TData, in TParam1, in TParam2>(BinaryWriteStream stream,
            TData data, TParam1 param1, TParam2 param2) where TData : class;

        /// <summary>
        /// Struct callbacks receive a value that cannot be null, so the struct collection paths
        /// write no per-item presence flag.
        /// </summary>
        public delegate void SerializationStructDelegate<in TData>(BinaryWriteStream stream, TData data)
            where TData : struct;

        public delegate void SerializationStructDelegate<in TData, in TParam>(BinaryWriteStream stream, TData data,
            TParam param)
            where TData : struct;

        private readonly BinaryWriter _writer;
        private readonly MemoryStream _memoryStream;

        public BinaryWriteStream(int? capacity = null)
        {
            // The default initial capacity is 100 bytes; the MemoryStream grows as writes arrive,
            // so capacity only affects reallocation.
            _memoryStream = new MemoryStream(capacity ?? 100);
            _writer = new BinaryWriter(_memoryStream);
        }

        public byte[] ToByteArray()
        {
            // ToArray returns a copy of all bytes written so far, so it can be called partway
            // through and writing can continue.
            return _memoryStream.ToArray() ?? new byte[0];
        }

        public void Dispose()
        {
            // The writer is disposed before the stream it wraps.
            _writer.Dispose();
            _memoryStream.Dispose();
        }

        #region Serialization

        public void WriteClass<TData>([CanBeNull, NoEnumeration] TData data,
            [NotNull] IBinaryStreamWriter<TData> writer)
            where TData : class
        {
            // Forwards the writer's Version and its Write method as the delegate, so the stored
            // version byte comes from the writer object.
            WriteClass(data, writer.Version, writer.Write);
        }

        public void WriteClass<TData>([CanBeNull, NoEnumeration] TData data, byte version,
            [NotNull] SerializationClassDelegate<TData> writeMethod)
            where TData : class
        {
            // Object layout is a true bool byte, then the version byte, then whatever writeMethod
            // emits; a null object is a single false byte, and writeMethod is not called.
            if (data != null)
            {
                _writer.Write(true);
                _writer.Write(version);
                writeMethod(this, data);
            }
            else
            {
                _writer.Write(false);
            }
        }

        public void WriteClass<TData, TParam>([CanBeNull, NoEnumeration] TData data, byte version, TParam param,
            [NotNull] SerializationClassDelegate<TData, TParam> writeMethod)
            where TData : class
        {
            if (data != null)
            {
                _writer.Write(true);
                _writer.Write(version);
                writeMethod(this, data, param);
            }
            else
            {
                _writer.Write(false);
            }
        }

        public void WriteClass<TData, TParam1, TParam2>([CanBeNull, NoEnumeration] TData data, byte version,
            TParam1 param1, TParam2 param2,
            [NotNull] SerializationClassDelegate<TData, TParam1, TParam2> writeMethod)
            where TData : class
        {
            if (data != null)
            {
                _writer.Write(true);
                _writer.Write(version);
                writeMethod(this, data, param1, param2);
            }
            else
            {
                _writer.Write(false);
            }
        }

        public void WriteNullable<TData>(TData? data, byte version,
            [NotNull] SerializationStructDelegate<TData> writeMethod)
            where TData : struct
        {
            // Same presence, version and payload layout as WriteClass, applied to a nullable
            // struct.
            if (data.HasValue)
            {
                _writer.Write(true);
                _writer.Write(version);
                writeMethod(this, data.Value);
            }
            else
            {
                _writer.Write(false);
            }
        }

        public void WriteNullable<TData, TParam>(TData? data, byte version, TParam param,
            [NotNull] SerializationStructDelegate<TData, TParam> writeMethod)
            where TData : struct
        {
            if (data.HasValue)
            {
                _writer.Write(true);
                _writer.Write(version);
                writeMethod(this, data.Value, param);
            }
            else
            {
                _writer.Write(false);
            }
        }

        public void WriteInt32Collection([CanBeNull] IReadOnlyCollection<int> collection)
        {
            // Null and empty differ on the wire: null writes the 255 length marker, empty writes
            // 0, and neither writes any items.
            WriteLength(collection?.Count);
            if (collection == null) return;

            foreach (int item in collection)
                _writer.Write(item);
        }

        public void WriteDoubleCollection([CanBeNull] IReadOnlyCollection<double> collection)
        {
            WriteLength(collection?.Count);
            if (collection == null) return;

            foreach (double item in collection)
                _writer.Write(item);
        }

        public void WriteGuidCollection([CanBeNull] IReadOnlyCollection<Guid> collection)
        {
            WriteLength(collection?.Count);
            if (collection == null) return;

            foreach (var item in collection)
                WriteGuid(item);
        }

        public void WriteStringCollection([CanBeNull] IReadOnlyCollection<string> collection)
        {
            WriteLength(collection?.Count);
            if (collection == null) return;

            foreach (var item in collection)
                WriteString(item);
        }

        public void WriteCollection<TData>([CanBeNull] IReadOnlyCollection<TData> collection, byte version,
            [NotNull] SerializationClassDelegate<TData> writeMethod)
            where TData : class
        {
            // The version byte is written once after the length, even for an empty collection, and
            // is not repeated per item.
            WriteLength(collection?.Count);
            if (collection == null) return;

            _writer.Write(version);
            foreach (TData item in collection)
            {
                // Each class item gets its own presence bool so null entries survive; e.g. [a,
                // null] writes length 2, version, 1, a's body, 0.
                _writer.Write(item != null);

                if (item != null)
                    writeMethod(this, item);
            }
        }

        public void WriteCollection<TData, TParam>([CanBeNull] IReadOnlyCollection<TData> collection, byte version,
            TParam param,
            [NotNull] SerializationClassDelegate<TData, TParam> writeMethod)
            where TData : class
        {
            WriteLength(collection?.Count);
            if (collection == null) return;

            _writer.Write(version);
            foreach (TData item in collection)
            {
                _writer.Write(item != null);

                if (item != null)
                    writeMethod(this, item, param);
            }
        }

        public void WriteCollection<TData>([CanBeNull] IReadOnlyCollection<TData> collection, byte version,
            [NotNull] SerializationStructDelegate<TData> writeMethod)
            where TData : struct
        {
            WriteLength(collection?.Count);
            if (collection == null) return;

            _writer.Write(version);
            foreach (TData item in collection)
            {
                // Struct items have no presence flag; their bodies follow one another directly.
                writeMethod(this, item);
            }
        }

        public void WriteCollection<TData, TParam>([CanBeNull] IReadOnlyCollection<TData> collection, byte version,
            TParam param,
            [NotNull] SerializationStructDelegate<TData, TParam> writeMethod)
            where TData : struct
        {
            WriteLength(collection?.Count);
            if (collection == null) return;

            _writer.Write(version);
            foreach (TData item in collection)
            {
                writeMethod(this, item, param);
            }
        }

        public void WriteByte(byte data)
        {
            _writer.Write(data);
        }

        public void WriteNullableByte(byte? data)
        {
            // Nullable primitives write a bool byte, then the value only when present, so null
            // costs one byte.
            _writer.Write(data.HasValue);
            if (data.HasValue)
                _writer.Write(data.Value);
        }

        public void WriteSByte(sbyte data)
        {
            _writer.Write(data);
        }

        public void WriteNullableSByte(sbyte? data)
        {
            _writer.Write(data.HasValue);
            if (data.HasValue)
                _writer.Write(data.Value);
        }

        public void WriteInt16(Int16 data)
        {
            _writer.Write(data);
        }

        public void WriteNullableInt16(Int16? data)
        {
            _writer.Write(data.HasValue);
            if (data.HasValue)
                _writer.Write(data.Value);
        }

        public void WriteUInt16(UInt16 data)
        {
            _writer.Write(data);
        }

        public void WriteNullableUInt16(UInt16? data)
        {
            _writer.Write(data.HasValue);
            if (data.HasValue)
                _writer.Write(data.Value);
        }

        public void WriteInt32(Int32 data)
        {
            _writer.Write(data);
        }

        public void WriteNullableInt32(Int32? data)
        {
            _writer.Write(data.HasValue);
            if (data.HasValue)
                _writer.Write(data.Value);
        }

        public void WriteUInt32(UInt32 data)
        {
            _writer.Write(data);
        }

        public void WriteNullableUInt32(UInt32? data)
        {
            _writer.Write(data.HasValue);
            if (data.HasValue)
                _writer.Write(data.Value);
        }

        public void WriteInt64(Int64 data)
        {
            _writer.Write(data);
        }

        public void WriteNullableInt64(Int64? data)
        {
            _writer.Write(data.HasValue);
            if (data.HasValue)
                _writer.Write(data.Value);
        }

        public void WriteUInt64(UInt64 data)
        {
            _writer.Write(data);
        }

        public void WriteNullableUInt64(UInt64? data)
        {
            _writer.Write(data.HasValue);
            if (data.HasValue)
                _writer.Write(data.Value);
        }

        public void WriteSingle(float data)
        {
            _writer.Write(data);
        }

        public void WriteNullableSingle(float? data)
        {
            _writer.Write(data.HasValue);
            if (data.HasValue)
                _writer.Write(data.Value);
        }

        public void WriteDouble(Double data)
        {
            _writer.Write(data);
        }

        public void WriteNullableDouble(Double? data)
        {
            _writer.Write(data.HasValue);
            if (data.HasValue)
                _writer.Write(data.Value);
        }

        public void WriteBool(bool data)
        {
            _writer.Write(data);
        }

        public void WriteNullableBool(bool? data)
        {
            // Packs a nullable bool into a single byte: 0 for null, 1 for true, 2 for false,
            // unlike the flag-plus-value form of the other nullables.
            _writer.Write((byte)(data.HasValue ? (data.Value ? 1 : 2) : 0));
        }

        public void WriteChar(Char data)
        {
            // BinaryWriter encodes a char with its text encoding, UTF-8 by default, so a char
            // takes a variable number of bytes rather than a fixed width.
            _writer.Write(data);
        }

        public void WriteNullableChar(Char? data)
        {
            _writer.Write(data.HasValue);
            if (data.HasValue)
                _writer.Write(data.Value);
        }

        public void WriteDateTime(DateTime data)
        {
            // Only Ticks is stored, so DateTime.Kind is not part of the written value.
            _writer.Write(data.Ticks);
        }

        public void WriteNullableDateTime(DateTime? data)
        {
            _writer.Write(data.HasValue);
            if (data.HasValue)
                _writer.Write(data.Value.Ticks);
        }

        public void WriteTimeSpan(TimeSpan data)
        {
            _writer.Write(data.Ticks);
        }

        public void WriteNullableTimeSpan(TimeSpan? data)
        {
            _writer.Write(data.HasValue);
            if (data.HasValue)
                _writer.Write(data.Value.Ticks);
        }

        public void WriteGuid(Guid data)
        {
            // Guid.ToByteArray yields 16 bytes, so the bytes are written raw with no length
            // prefix.
            _writer.Write(data.ToByteArray());
        }

        public void WriteNullableGuid(Guid? data)
        {
            _writer.Write(data.HasValue);
            if (data.HasValue)
                _writer.Write(data.Value.ToByteArray());
        }

        public void WriteBytes([CanBeNull] byte[] data)
        {
            // The length prefix comes first; null writes 255 and nothing else, and empty writes 0
            // and skips the data write.
            WriteLength(data?.Length);
            if (data == null || data.Length == 0) return;

            _writer.Write(data);
        }

        public void WriteString([CanBeNull] string data)
        {
            // Strings are stored as length-prefixed UTF-8, so the prefix counts bytes, not
            // characters; e.g. "éa" has two characters but writes length 3.
            WriteBytes(data != null ? Encoding.UTF8.GetBytes(data) : null);
        }

        /// <summary>
        /// Variable-width length: 0–252 take one byte; 253–65535 take marker 253 plus a UInt16;
        /// larger values take marker 254 plus an Int32; 255 means null. E.g. 300 writes 253 then
        /// 0x2C 0x01 (little-endian), and 70000 writes 254 then four bytes.
        /// </summary>
        public void WriteLength(int? length)
        {
            if (!length.HasValue)
                _writer.Write((byte)255);
            else
            {
                // Negative lengths are clamped to 0, so they never reach the marker range.
                if (length.Value < 0)
                    length = 0;

                // 253, 254 and 255 are reserved as markers, so only values below 253 fit the
                // single-byte form.
                if (length.Value < 253)
                    _writer.Write((byte)length.Value);
                else if (length <= UInt16.MaxValue)
                {
                    _writer.Write((byte)253);
                    _writer.Write((UInt16)length.Value);
                }
                else
                {
                    _writer.Write((byte)254);
                    _writer.Write(length.Value);
                }
            }
        }

        public void WriteProperties([CanBeNull, NoEnumeration] PropertyContainer properties)
        {
            // Writes a count, then each key and value as strings through WriteString, in the
            // container's enumeration order.
            WriteLength(properties?.Count);
            if (properties == null) return;

            foreach (var item in properties)
            {
                WriteString(item.Key);
                WriteString(item.Value);
            }
        }

        #endregion
    }
}
