using Scout.Infrastructure.Devices;
using Scout.Infrastructure.Geo;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Text;

namespace Scout.Infrastructure.Serialization
{
  /// <summary>
  /// Reads values in the layout produced by SerializationStream; every read advances the position,
  /// so the call order must mirror the writer exactly.
  /// </summary>
  public class DeserializationStream : IDisposable
  {
    private readonly BinaryReader _reader;
    private readonly MemoryStream _memoryStream;

    /// <summary>
    /// Initializes a new instance of the <see cref="DeserializationStream"/> class.
    /// </summary>
    /// <param name="data">The data.</param>
    public DeserializationStream(SerializedObject data)
    {
      // The whole payload is copied into memory once; reads never touch the original source.
      var bytes = data.ToByteArray();

      _memoryStream = new MemoryStream(bytes);

      _reader = new BinaryReader(_memoryStream);
    }

    public bool CanRead()
    {
      if (_memoryStream == null)
        return false;

      // True while at least one unread byte remains; an empty payload returns false straight away.
      return _memoryStream.Position <= _memoryStream.Length - 1;
    }

    /// <summary>
    /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
    /// </summary>
    /// <exception cref="T:System.IO.IOException">
    /// An I/O error occurs.
    /// </exception>
    public void Dispose()
    {
      _reader.Dispose();
      _memoryStream.Dispose();
    }

    #region Helpers

    /// <summary>
    /// Gets the string from UTF-8 bytes.
    /// </summary>
    /// <param name="bytes">The bytes.</param>
    private string GetString(byte[] bytes)
    {
      return Encoding.UTF8.GetString(bytes);
    }

    /// <summary>
    /// Reads the null.
    /// </summary>
    /// <exception cref="SerializationException"></exception>
    /// <exception cref="T:System.Runtime.Serialization.SerializationException"></exception>
    public void ReadNull()
    {
      // Consumes the single flag byte written for a null value; the value itself is discarded.
      ReadBoolean();
    }

    /// <summary>
    /// Reads the length.
    /// </summary>
    public int? ReadLength()
    {
      // Length prefix: a marker byte 0 means null, and 1, 2 or 4 gives the width of the length
      // that follows, so 1 then 5 means length 5.
      var type = ReadByte();
      int length;

      switch (type)
      {
        case 0:
          return null;

        case 1:
          {
            length = ReadByte();
            break;
          }

        case 2:
          {
            length = ReadUInt16();
            break;
          }

        case 4:
          {
            // A uint above int.MaxValue becomes negative in this cast, which the check below
            // rejects.
            length = (int)ReadUInt32();
            break;
          }

        default:
          {
            const string msg = "Undefined array size!";
            throw new SerializationException(msg);
          }
      }

      if (length < 0)
      {
        const string msg = "Length is less than zero";
        throw new SerializationException(msg);
      }

      // Caps lengths at 100,000,000 so a corrupt prefix cannot force a huge allocation.
      if (length > 100000000)
      {
        const string msg = "Too long array!";
        throw new SerializationException(msg);
      }

      return length;
    }

    #endregion Helpers

    #region Read from stream

    /// <summary>
    /// Reads a string.
    /// </summary>
    /// <exception cref="SerializationException"></exception>
    /// <exception cref="T:System.Runtime.Serialization.SerializationException"></exception>
    public string ReadString()
    {
      var len = ReadLength();

      if (len == null)
      {
        return null;
      }

      // A zero length gives an empty string, distinct from the null returned for marker 0.
      if (len <= 0)
      {
        return string.Empty;
      }

      // ReadBytes may return fewer bytes when the data ends early, so a truncated string decodes
      // short without an error.
      var bytes = _reader.ReadBytes(len.Value);

      return GetString(bytes);
    }

    /// <summary>
    /// Reads the unique identifier.
    /// </summary>
    public Guid ReadGuid()
    {
      var data = ReadByteArray();
      // The Guid constructor needs exactly 16 bytes; a null or wrongly sized array throws here.
      return new Guid(data);
    }

    /// <summary>
    /// Reads an array of bytes.
    /// </summary>
    /// <exception cref="SerializationException"></exception>
    /// <exception cref="T:System.Runtime.Serialization.SerializationException"></exception>
    public byte[] ReadByteArray()
    {
      var len = ReadLength();

      if (len == null)
      {
        return null;
      }

      if (len <= 0)
      {
        return new byte[0];
      }

      return _reader.ReadBytes(len.Value);
    }

    /// <summary>
    /// Reads an array.
    /// </summary>
    /// <typeparam name="TItem">The type of the item.</typeparam>
    /// <param name="deserializeMethod">The deserialize method.</param>
    /// <exception cref="SerializationException"></exception>
    /// <exception cref="T:System.Runtime.Serialization.SerializationException"></exception>
    public TItem[] ReadArray<TItem>(Func<DeserializationStream, TItem> deserializeMethod)
    {
      var len = ReadLength();

      if (len == null)
      {
        return null;
      }

      // The array is allocated from the length before any item is read, so an item count within
      // the cap still reserves memory up front.
      var result = new TItem[len.Value];

      for (var i = 0; i < len; i++)
      {
        result[i] = deserializeMethod(this);
      }

      return result;
    }

    /// <summary>
    /// Reads an array.
    /// </summary>
    /// <typeparam name="TItem">The type of the item.</typeparam>
    /// <param name="deserializeMethod">The deserialize method.</param>
    /// <exception cref="SerializationException"></exception>
    /// <exception cref="T:System.Runtime.Serialization.SerializationException"></exception>
    public TItem[] ReadArray<TItem>(Func<TItem> deserializeMethod)
    {
      var len = ReadLength();

      if (len == null)
      {
        return null;
      }

      var result = new TItem[len.Value];

      for (var i = 0; i < len; i++)
      {
        result[i] = deserializeMethod();
      }

      return result;
    }

    /// <summary>
    /// Reads an array.
    /// </summary>
    /// <typeparam name="TItem">The type of the item.</typeparam>
    /// <param name="deserializeMethod">The deserialize method.</param>
    public TItem[] ReadNullableArray<TItem>(Func<DeserializationStream, TItem> deserializeMethod)
        where TItem : class
    {
      var len = ReadLength();

      if (len == null)
      {
        return null;
      }

      var result = new TItem[len.Value];

      for (var i = 0; i < len; i++)
      {
        // Each element has its own presence flag, unlike ReadArray where every element is read
        // directly.
        result[i] = ReadNullableClass(deserializeMethod);
      }

      return result;
    }

    /// <summary>
    /// Reads an array.
    /// </summary>
    /// <typeparam name="TItem">The type of the item.</typeparam>
    /// <param name="deserializeMethod">The deserialize method.</param>
    public TItem[] ReadNullableArray<TItem>(Func<TItem> deserializeMethod)
        where TItem : class
    {
      var len = ReadLength();

      if (len == null)
      {
        return null;
      }

      var result = new TItem[len.Value];

      for (var i = 0; i < len; i++)
      {
        result[i] = ReadNullableClass(deserializeMethod);
      }

      return result;
    }

    /// <summary>
    /// Reads a collection.
    /// </summary>
    /// <typeparam name="TItem">The type of the item.</typeparam>
    /// <param name="deserializeMethod">The deserialize method.</param>
    public IReadOnlyList<TItem> ReadCollection<TItem>(Func<DeserializationStream, TItem> deserializeMethod)
    {
      var len = ReadLength();

      if (len == null)
      {
        return null;
      }

      var result = new TItem[len.Value];

      for (var i = 0; i < len; i++)
      {
        result[i] = deserializeMethod(this);
      }

      return result;
    }

    /// <summary>
    /// Reads a collection.
    /// </summary>
    /// <typeparam name="TItem">The type of the item.</typeparam>
    /// <param name="deserializeMethod">The deserialize method.</param>
    public IReadOnlyList<TItem> ReadCollection<TItem>(Func<TItem> deserializeMethod)
    {
      var len = ReadLength();

      if (len == null)
      {
        return null;
      }

      var result = new TItem[len.Value];

      for (var i = 0; i < len; i++)
      {
        result[i] = deserializeMethod();
      }

      return result;
    }

    /// <summary>
    /// Reads a collection.
    /// </summary>
    /// <typeparam name="TItem">The type of the item.</typeparam>
    /// <param name="deserializeMethod">The deserialize method.</param>
    public IReadOnlyList<TItem> ReadNullableCollection<TItem>(Func<DeserializationStream, TItem> deserializeMethod)
        where TItem : class
    {
      var len = ReadLength();

      if (len == null)
      {
        return null;
      }

      var result = new TItem[len.Value];

      for (var i = 0; i < len; i++)
      {
        result[i] = ReadNullableClass(deserializeMethod);
      }

      return result;
    }

    /// <summary>
    /// Reads a collection.
    /// </summary>
    /// <typeparam name="TItem">The type of the item.</typeparam>
    /// <param name="deserializeMethod">The deserialize method.</param>
    public IReadOnlyList<TItem> ReadNullableCollection<TItem>(Func<TItem> deserializeMethod)
        where TItem : class
    {
      var len = ReadLength();

      if (len == null)
      {
        return null;
      }

      var result = new TItem[len.Value];

      for (var i = 0; i < len; i++)
      {
        result[i] = ReadNullableClass(deserializeMethod);
      }

      return result;
    }

    /// <summary>
    /// Reads an area.
    /// </summary>
    /// <exception cref="SerializationException"></exception>
    /// <exception cref="T:System.Runtime.Serialization.SerializationException"></exception>
    public Area ReadArea()
    {
      // The field order is top-left latitude, top-left longitude, bottom-right latitude,
      // bottom-right longitude; swapping them silently corrupts the area.
      var latitudeTopLeft = ReadDouble();
      var longitudeTopLeft = ReadDouble();
      var latitudeBottomRight = ReadDouble();
      var longitudeBottomRight = ReadDouble();

      return new Area(
          latitudeTopLeft,
          longitudeTopLeft,
          latitudeBottomRight,
          longitudeBottomRight);
    }

    /// <summary>
    /// Reads a location.
    /// </summary>
    /// <exception cref="SerializationException"></exception>
    /// <exception cref="T:System.Runtime.Serialization.SerializationException"></exception>
    public Location ReadLocation()
    {
      // Longitude comes before latitude here, the opposite of the order used by ReadArea.
      var longitude = ReadDouble();
      var latitude = ReadDouble();

      return new Location(longitude, latitude);
    }

    /// <summary>
    /// Reads a navigation.
    /// </summary>
    /// <exception cref="SerializationException"></exception>
    /// <exception cref="T:System.Runtime.Serialization.SerializationException"></exception>
    public Navigation ReadNavigation()
    {
      // Each optional field carries its own flag, and the system type byte always comes last with
      // no flag.
      var location = ReadNullable(ReadLocation);
      var speed = ReadNullable(ReadDouble);
      var heading = ReadNullable(ReadInt16);
      var accuracy = ReadNullable(ReadDouble);
      // This flag is a three-state byte read by ReadNullableBoolean, not the two-byte pattern used
      // by ReadNullable.
      var isGpsAvailable = ReadNullableBoolean();
      var precision = ReadNullable(ReadByte);

      var systemType = (NavigationSystemType)ReadByte();

      return new Navigation(systemType, precision, location, speed, heading, accuracy, isGpsAvailable);
    }

    /// <summary>
    /// Reads a device identifier.
    /// </summary>
    /// <returns></returns>
    /// <exception cref="SerializationException"></exception>
    /// <exception cref="T:System.Runtime.Serialization.SerializationException"></exception>
    public DeviceId ReadDeviceId()
    {
      var name = ReadString();
      // The hardware id is a length-prefixed byte array, not a raw 16 bytes.
      var hardwareId = ReadGuid();

      return new DeviceId(name, hardwareId);
    }

    /// <summary>
    /// Reads an object.
    /// </summary>
    /// <exception cref="SerializationException"></exception>
    /// <exception cref="T:System.Runtime.Serialization.SerializationException"></exception>
    public ValueType ReadObject(ClrType type)
    {
      var hasValue = ReadBoolean();

      if (!hasValue)
      {
        return null;
      }

      return ClrTypeHelper.ReadClrType(this, type);
    }

    /// <summary>
    /// Reads the scout version.
    /// </summary>
    /// <returns></returns>
    /// <exception cref="SerializationException"></exception>
    /// <exception cref="T:System.Runtime.Serialization.SerializationException"></exception>
    public ScoutVersion ReadVersion()
    {
      var str = ReadString();

      // Unparsable or null text does not throw; it yields the empty version (0.0.0.0) that TryParse
      // gives, after the string has been consumed.
      ScoutVersion.TryParse(str, out var version);

      return version;
    }

    /// <summary>
    /// Reads the scout identifier.
    /// </summary>
    /// <returns></returns>
    /// <exception cref="SerializationException"></exception>
    /// <exception cref="T:System.Runtime.Serialization.SerializationException"></exception>
    public ScoutId ReadScoutId()
    {
      var id = ReadGuid();
      var version = ReadVersion();

      return new ScoutId(id, version);
    }

    /// <summary>
    /// Reads the scout color.
    /// </summary>
    /// <returns>
    /// The deserialized color.
    /// </returns>
    /// <exception cref="SerializationException"></exception>
    /// <exception cref="T:System.Runtime.Serialization.SerializationException"></exception>
    public ScoutColor ReadScoutColor()
    {
      // Channels are stored in r, g, b, a order, one byte each.
      var r = ReadByte();
      var g = ReadByte();
      var b = ReadByte();
      var a = ReadByte();

      return new ScoutColor(r, g, b, a);
    }

    /// <summary>
    /// Reads a null.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="readValueMethod">The read value method.</param>
    /// <exception cref="SerializationException"></exception>
    /// <exception cref="T:System.Runtime.Serialization.SerializationException"></exception>
    public T? ReadNullable<T>(Func<T> readValueMethod) where T : struct
    {
      var hasValue = ReadBoolean();

      return hasValue ? readValueMethod() : (T?)null;
    }

    /// <summary>
    /// Reads a null.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="readValueMethod">The read value method.</param>
    /// <exception cref="SerializationException"></exception>
    /// <exception cref="T:System.Runtime.Serialization.SerializationException"></exception>
    public T? ReadNullable<T>(Func<DeserializationStream, T> readValueMethod)
        where T : struct
    {
      var hasValue = ReadBoolean();

      return hasValue ? readValueMethod(this) : (T?)null;
    }

    /// <summary>
    /// Reads a null class.
    /// </summary>
    /// <param name="readValueMethod">The read value method.</param>
    /// <exception cref="SerializationException"></exception>
    /// <exception cref="T:System.Runtime.Serialization.SerializationException"></exception>
    public T ReadNullableClass<T>(Func<T> readValueMethod)
        where T : class
    {
      var hasValue = ReadBoolean();

      return hasValue ? readValueMethod() : null;
    }

    /// <summary>
    /// Reads the nullable class.
    /// </summary>
    /// <param name="readValueMethod">The read value method.</param>
    /// <exception cref="SerializationException"></exception>
    /// <exception cref="T:System.Runtime.Serialization.SerializationException"></exception>
    public T ReadNullableClass<T>(Func<DeserializationStream, T> readValueMethod)
        where T : class
    {
      var hasValue = ReadBoolean();

      return hasValue ? readValueMethod(this) : null;
    }

    /// <summary>
    /// Reads the nullable class.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="readValueMethod">The read value method.</param>
    /// <exception cref="SerializationException"></exception>
    /// <exception cref="T:System.Runtime.Serialization.SerializationException"></exception>
    public T ReadNullableClass<T, TData1>(Func<DeserializationStream, TData1, T> readValueMethod, TData1 data1)
        where T : class
    {
      var hasValue = ReadBoolean();

      return hasValue ? readValueMethod(this, data1) : null;
    }

    /// <summary>
    /// Reads the nullable class.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <typeparam name="TData1"></typeparam>
    /// <typeparam name="TData2"></typeparam>
    /// <param name="readValueMethod">The read value method.</param>
    /// <param name="data1">The data 1.</param>
    /// <param name="data2">The data 2.</param>
    /// <exception cref="SerializationException"></exception>
    public T ReadNullableClass<T, TData1, TData2>(Func<DeserializationStream, TData1, TData2, T> readValueMethod,
        TData1 data1, TData2 data2)
        where T : class
    {
      var hasValue = ReadBoolean();

      return hasValue ? readValueMethod(this, data1, data2) : null;
    }

    /// <summary>
    /// Reads the nullable class with version.
    /// </summary>
    /// <exception cref="SerializationException"></exception>
    /// <exception cref="T:System.Runtime.Serialization.SerializationException"></exception>
    public T ReadNullableClassWithVersion<T>(Func<DeserializationStream, byte, T> readValueMethod)
        where T : class
    {
      var hasValue = ReadBoolean();

      if (hasValue)
      {
        // The per-object version byte sits after the presence flag, which lets the reader pick a
        // layout for older data.
        var version = ReadByte();

        return readValueMethod(this, version);
      }

      return null;
    }

    #endregion Read from stream

    #region Simple readers

    /// <summary>
    /// Reads the byte.
    /// </summary>
    /// <exception cref="SerializationException"></exception>
    /// <exception cref="T:System.Runtime.Serialization.SerializationException"></exception>
    public byte ReadByte()
    {
      return _reader.ReadByte();
    }

    /// <summary>
    /// Reads the signed byte.
    /// </summary>
    /// <exception cref="SerializationException"></exception>
    /// <exception cref="T:System.Runtime.Serialization.SerializationException"></exception>
    public sbyte ReadSByte()
    {
      return _reader.ReadSByte();
    }

    /// <summary>
    /// Reads the int16.
    /// </summary>
    /// <exception cref="SerializationException"></exception>
    /// <exception cref="T:System.Runtime.Serialization.SerializationException"></exception>
    public short ReadInt16()
    {
      return _reader.ReadInt16();
    }

    /// <summary>
    /// Reads the unsigned int16.
    /// </summary>
    /// <exception cref="SerializationException"></exception>
    /// <exception cref="T:System.Runtime.Serialization.SerializationException"></exception>
    public ushort ReadUInt16()
    {
      return _reader.ReadUInt16();
    }

    /// <summary>
    /// Reads the int32.
    /// </summary>
    /// <exception cref="SerializationException"></exception>
    /// <exception cref="T:System.Runtime.Serialization.SerializationException"></exception>
    public int ReadInt32()
    {
      return _reader.ReadInt32();
    }

    /// <summary>
    /// Reads the unsigned int32.
    /// </summary>
    /// <exception cref="SerializationException"></exception>
    /// <exception cref="T:System.Runtime.Serialization.SerializationException"></exception>
    public uint ReadUInt32()
    {
      return _reader.ReadUInt32();
    }

    /// <summary>
    /// Reads the int64.
    /// </summary>
    /// <exception cref="SerializationException"></exception>
    /// <exception cref="T:System.Runtime.Serialization.SerializationException"></exception>
    public long ReadInt64()
    {
      return _reader.ReadInt64();
    }

    /// <summary>
    /// Reads the unsigned int64.
    /// </summary>
    /// <exception cref="SerializationException"></exception>
    /// <exception cref="T:System.Runtime.Serialization.SerializationException"></exception>
    public ulong ReadUInt64()
    {
      return _reader.ReadUInt64();
    }

    /// <summary>
    /// Reads the float.
    /// </summary>
    /// <exception cref="SerializationException"></exception>
    /// <exception cref="T:System.Runtime.Serialization.SerializationException"></exception>
    public float ReadSingle()
    {
      return _reader.ReadSingle();
    }

    /// <summary>
    /// Reads the double.
    /// </summary>
    /// <exception cref="SerializationException"></exception>
    /// <exception cref="T:System.Runtime.Serialization.SerializationException"></exception>
    public double ReadDouble()
    {
      return _reader.ReadDouble();
    }

    /// <summary>
    /// Reads the bool.
    /// </summary>
    /// <exception cref="SerializationException"></exception>
    /// <exception cref="T:System.Runtime.Serialization.SerializationException"></exception>
    public bool ReadBoolean()
    {
      // BinaryReader treats any nonzero byte as true.
      return _reader.ReadBoolean();
    }

    /// <summary>
    /// Reads the char.
    /// </summary>
    /// <exception cref="SerializationException"></exception>
    /// <exception cref="T:System.Runtime.Serialization.SerializationException"></exception>
    public char ReadChar()
    {
      // BinaryReader decodes a char as UTF-8 by default, so it may consume more than one byte.
      return _reader.ReadChar();
    }

    /// <summary>
    /// Reads nullable bool.
    /// </summary>
    public bool? ReadNullableBoolean()
    {
      // 0 means null, 1 means true, and any other byte value is treated as false.
      var encoded = _reader.ReadByte();

      switch (encoded)
      {
        case 0:
          return null;

        case 1:
          return true;

        default:
          return false;
      }
    }

    #endregion Simple readers

    #region Time

    /// <summary>
    /// Reads the date time.
    /// </summary>
    public DateTime ReadDateTime()
    {
      // The value is read as raw ticks; no DateTimeKind is stored, so the result is Unspecified,
      // and an out-of-range value throws ArgumentOutOfRangeException, which the serializer wraps.
      var ticks = _reader.ReadInt64();
      return new DateTime(ticks);
    }

    /// <summary>
    /// Reads the time span.
    /// </summary>
    public TimeSpan ReadTimeSpan()
    {
      var ticks = _reader.ReadInt64();
      return new TimeSpan(ticks);
    }

    /// <summary>
    /// Reads the date time range.
    /// </summary>
    /// <exception cref="SerializationException"></exception>
    /// <exception cref="T:System.Runtime.Serialization.SerializationException"></exception>
    public DateTimeRange ReadDateTimeRange()
    {
      var from = ReadDateTime();
      var to = ReadDateTime();

      return new DateTimeRange(from, to);
    }

    #endregion Time
  }
}
