using Scout.Infrastructure.Logging;
using System;
using System.IO;
using System.Runtime.Serialization;

namespace Scout.Infrastructure.Serialization
{
  /// <summary>
  /// Process-wide singleton wrapping reader and writer calls so that common runtime failures
  /// surface as SerializationException.
  /// </summary>
  public class CustomSerializer
  {
    #region Singleton implementation

    /// <summary>
    /// Gets the instance.
    /// </summary>
    public static CustomSerializer Instance => InstanceFactory?.Value;

    /// <summary>
    /// The instance factory.
    /// </summary>
    private static readonly Lazy<CustomSerializer> InstanceFactory = new Lazy<CustomSerializer>(() =>
      new CustomSerializer(), true);

    private CustomSerializer()
    {
    }

    #endregion Singleton implementation

    #region Serialization

    /// <summary>
    /// Serializes the specified data.
    /// </summary>
    /// <param name="writer">The writer.</param>
    /// <param name="data">The data.</param>
    /// <exception cref="SerializationException">Writer is empty.</exception>
    /// <exception cref="T:System.Runtime.Serialization.SerializationException"></exception>
    public SerializedObject Serialize<T>(ICustomWriter<T> writer, T data)
    {
      // A null writer is rejected up front so it is reported as a serialization failure rather
      // than a NullReferenceException inside the try.
      if (writer == null)
      {
        throw new SerializationException("Writer is empty.");
      }

      try
      {
        // The stream is turned into a SerializedObject before disposal, since the buffer is not
        // reachable afterwards.
        using (var stream = new SerializationStream())
        {
          writer.Write(stream, data);
          return stream.ToSerializedObject();
        }
      }
      catch (NotSupportedException ex)
      {
        // Only these exception types are wrapped; any other type propagates unchanged to the
        // caller.
        throw new SerializationException(ex.Message, ex);
      }
      catch (ArgumentException ex)
      {
        throw new SerializationException(ex.Message, ex);
      }
      catch (NullReferenceException ex)
      {
        throw new SerializationException(ex.Message, ex);
      }
      catch (InvalidOperationException ex)
      {
        throw new SerializationException(ex.Message, ex);
      }
      catch (OverflowException ex)
      {
        throw new SerializationException(ex.Message, ex);
      }
      catch (IOException ex)
      {
        throw new SerializationException(ex.Message, ex);
      }
    }

    /// <summary>
    /// Serializes the base64.
    /// </summary>
    /// <param name="writer">The writer.</param>
    /// <param name="data">The data.</param>
    /// <exception cref="T:System.Runtime.Serialization.SerializationException"></exception>
    public string SerializeBase64<T>(ICustomWriter<T> writer, T data)
    {
      // Returns null only if Serialize returns null; failures still throw.
      return Serialize(writer, data)?.ToBase64String();
    }

    /// <summary>
    /// Tries to serialize.
    /// </summary>
    /// <param name="writer">The writer.</param>
    /// <param name="data">The data.</param>
    /// <param name="result">The result.</param>
    public bool TrySerialize<T>(ICustomWriter<T> writer, T data, out SerializedObject result)
    {
      // The out value stays null on any failure, so callers must check the returned flag.
      result = null;

      try
      {
        result = Serialize(writer, data);
        return true;
      }
      catch (SerializationException)
      {
        return false;
      }
      catch (Exception ex)
      {
        LogManager.ExceptionLog?.ErrorException(ex);
        return false;
      }
    }

    /// <summary>
    /// Serializes the specified data.
    /// </summary>
    /// <param name="writer">The writer.</param>
    /// <param name="stream">The stream.</param>
    /// <param name="data">The data.</param>
    /// <exception cref="SerializationException">Writer is empty.</exception>
    public void Serialize<T>(ICustomWriter<T> writer, SerializationStream stream, T data)
    {
      // This overload writes into a caller-owned stream and does not dispose it, so the caller
      // controls its lifetime and position.
      if (writer == null)
      {
        throw new SerializationException("Writer is empty.");
      }

      try
      {
        // On failure the stream may already hold a partial write; it is not rolled back.
        writer.Write(stream, data);
      }
      catch (NotSupportedException ex)
      {
        throw new SerializationException(ex.Message, ex);
      }
      catch (ArgumentException ex)
      {
        throw new SerializationException(ex.Message, ex);
      }
      catch (NullReferenceException ex)
      {
        throw new SerializationException(ex.Message, ex);
      }
      catch (InvalidOperationException ex)
      {
        throw new SerializationException(ex.Message, ex);
      }
      catch (OverflowException ex)
      {
        throw new SerializationException(ex.Message, ex);
      }
      catch (IOException ex)
      {
        throw new SerializationException(ex.Message, ex);
      }
    }

    /// <summary>
    /// Tries to serialize.
    /// </summary>
    /// <param name="writer">The writer.</param>
    /// <param name="stream">The stream.</param>
    /// <param name="data">The data.</param>
    public bool TrySerialize<T>(ICustomWriter<T> writer, SerializationStream stream, T data)
    {
      // Partial output may remain in the stream when this returns false.
      try
      {
        Serialize(writer, stream, data);
        return true;
      }
      catch (SerializationException)
      {
        return false;
      }
      catch (Exception ex)
      {
        LogManager.ExceptionLog?.ErrorException(ex);
        return false;
      }
    }

    #endregion Serialization

    #region Deserialization

    /// <summary>
    /// Deserializes.
    /// </summary>
    /// <param name="reader">The reader.</param>
    /// <param name="base64Data">The base64 data.</param>
    /// <exception cref="SerializationException">Reader is empty.</exception>
    /// <exception cref="T:System.Runtime.Serialization.SerializationException"></exception>
    public T Deserialize<T>(ICustomReader<T> reader, string base64Data)
    {
      // Decoding happens outside the try block, so errors from FromBase64String are not wrapped
      // here.
      var data = SerializedObject.FromBase64String(base64Data);

      return Deserialize(reader, data);
    }

    /// <summary>
    /// Deserializes.
    /// </summary>
    /// <param name="reader">The reader.</param>
    /// <param name="data">The data.</param>
    /// <exception cref="SerializationException">Reader is empty.</exception>
    /// <exception cref="T:System.Runtime.Serialization.SerializationException"></exception>
    public T Deserialize<T>(ICustomReader<T> reader, SerializedObject data)
    {
      if (reader == null)
      {
        throw new SerializationException("Reader is empty.");
      }

      try
      {
        // A fresh stream is built per call and always starts at offset zero of the data.
        using (var deserializer = new DeserializationStream(data))
        {
          return reader.Read(deserializer);
        }
      }
      catch (NotSupportedException ex)
      {
        throw new SerializationException(ex.Message, ex);
      }
      catch (ArgumentException ex)
      {
        throw new SerializationException(ex.Message, ex);
      }
      catch (NullReferenceException ex)
      {
        throw new SerializationException(ex.Message, ex);
      }
      catch (InvalidOperationException ex)
      {
        throw new SerializationException(ex.Message, ex);
      }
      catch (OverflowException ex)
      {
        throw new SerializationException(ex.Message, ex);
      }
      catch (IOException ex)
      {
        throw new SerializationException(ex.Message, ex);
      }
    }

    /// <summary>
    /// Deserializes.
    /// </summary>
    /// <param name="reader">The reader.</param>
    /// <param name="data">The data.</param>
    /// <param name="data1">The data 1.</param>
    /// <exception cref="SerializationException">Reader is empty.</exception>
    /// <exception cref="T:System.Runtime.Serialization.SerializationException"></exception>
    public T Deserialize<T, TData1>(ICustomReader<T, TData1> reader, SerializedObject data, TData1 data1)
    {
      if (reader == null)
      {
        throw new SerializationException("Reader is empty.");
      }

      try
      {
        // The extra argument is passed straight through to the reader, letting it depend on
        // context not stored in the data.
        using (var deserializer = new DeserializationStream(data))
        {
          return reader.Read(deserializer, data1);
        }
      }
      catch (NotSupportedException ex)
      {
        throw new SerializationException(ex.Message, ex);
      }
      catch (ArgumentException ex)
      {
        throw new SerializationException(ex.Message, ex);
      }
      catch (NullReferenceException ex)
      {
        throw new SerializationException(ex.Message, ex);
      }
      catch (InvalidOperationException ex)
      {
        throw new SerializationException(ex.Message, ex);
      }
      catch (OverflowException ex)
      {
        throw new SerializationException(ex.Message, ex);
      }
      catch (IOException ex)
      {
        throw new SerializationException(ex.Message, ex);
      }
    }

    /// <summary>
    /// Deserializes.
    /// </summary>
    /// <param name="reader">The reader.</param>
    /// <param name="data">The data.</param>
    /// <param name="data1">The data 1.</param>
    /// <param name="data2">The data 2.</param>
    /// <exception cref="SerializationException">Reader is empty.</exception>
    /// <exception cref="T:System.Runtime.Serialization.SerializationException"></exception>
    public T Deserialize<T, TData1, TData2>(ICustomReader<T, TData1, TData2> reader, SerializedObject data, TData1 data1,
        TData2 data2)
    {
      if (reader == null)
      {
        throw new SerializationException("Reader is empty.");
      }

      try
      {
        using (var deserializer = new DeserializationStream(data))
        {
          return reader.Read(deserializer, data1, data2);
        }
      }
      catch (NotSupportedException ex)
      {
        throw new SerializationException(ex.Message, ex);
      }
      catch (ArgumentException ex)
      {
        throw new SerializationException(ex.Message, ex);
      }
      catch (NullReferenceException ex)
      {
        throw new SerializationException(ex.Message, ex);
      }
      catch (InvalidOperationException ex)
      {
        throw new SerializationException(ex.Message, ex);
      }
      catch (OverflowException ex)
      {
        throw new SerializationException(ex.Message, ex);
      }
      catch (IOException ex)
      {
        throw new SerializationException(ex.Message, ex);
      }
    }

    /// <summary>
    /// Deserializes.
    /// </summary>
    /// <param name="reader">The reader.</param>
    /// <param name="data">The data.</param>
    public T Deserialize<T>(ICustomReader<T> reader, byte[] data)
    {
      // Errors converting the byte array are raised before the reader is called and are not
      // wrapped by this overload.
      var stream = SerializedObject.FromByteArray(data);

      return Deserialize(reader, stream);
    }

    /// <summary>
    /// Deserializes.
    /// </summary>
    /// <param name="reader">The reader.</param>
    /// <param name="data">The data.</param>
    /// <param name="param">The param.</param>
    public T Deserialize<T, TParam>(ICustomReader<T, TParam> reader, byte[] data, TParam param)
    {
      var stream = SerializedObject.FromByteArray(data);

      return Deserialize(reader, stream, param);
    }

    /// <summary>
    /// Deserializes.
    /// </summary>
    /// <param name="reader">The reader.</param>
    /// <param name="data">The data.</param>
    /// <param name="param1">The param 1.</param>
    /// <param name="data2">The data 2.</param>
    public T Deserialize<T, TParam1, TData2>(ICustomReader<T, TParam1, TData2> reader, byte[] data, TParam1 param1,
        TData2 data2)
    {
      var stream = SerializedObject.FromByteArray(data);

      return Deserialize(reader, stream, param1, data2);
    }

    /// <summary>
    /// Deserializes the specified base64 string.
    /// </summary>
    /// <param name="reader">The reader.</param>
    /// <param name="base64String">The base64 string.</param>
    /// <exception cref="SerializationException">Reader is empty.</exception>
    /// <exception cref="T:System.Runtime.Serialization.SerializationException"></exception>
    public T DeserializeBase64<T>(ICustomReader<T> reader, string base64String)
    {
      var serialized = SerializedObject.FromBase64String(base64String);

      return Deserialize(reader, serialized);
    }

    /// <summary>
    /// Tries to deserialize data.
    /// </summary>
    /// <param name="reader">The reader.</param>
    /// <param name="data">The data.</param>
    /// <param name="result">The result.</param>
    public bool TryDeserialize<T>(ICustomReader<T> reader, SerializedObject data, out T result)
    {
      // On failure the result is default(T), which for value types is indistinguishable from real
      // zero data without the returned flag.
      result = default;

      try
      {
        result = Deserialize(reader, data);
        return true;
      }
      catch (SerializationException)
      {
        return false;
      }
      catch (Exception ex)
      {
        LogManager.ExceptionLog?.ErrorException(ex);
        return false;
      }
    }

    /// <summary>
    /// Deserializes.
    /// </summary>
    /// <param name="reader">The reader.</param>
    /// <param name="stream">The stream.</param>
    /// <exception cref="SerializationException">Reader is empty.</exception>
    /// <exception cref="T:System.Runtime.Serialization.SerializationException"></exception>
    public T Deserialize<T>(ICustomReader<T> reader, DeserializationStream stream)
    {
      // Reads from the caller's stream at its current position and leaves it open, so several
      // objects can be read back to back.
      if (reader == null)
      {
        throw new SerializationException("Reader is empty.");
      }

      try
      {
        return reader.Read(stream);
      }
      catch (NotSupportedException ex)
      {
        throw new SerializationException(ex.Message, ex);
      }
      catch (ArgumentException ex)
      {
        throw new SerializationException(ex.Message, ex);
      }
      catch (NullReferenceException ex)
      {
        throw new SerializationException(ex.Message, ex);
      }
      catch (InvalidOperationException ex)
      {
        throw new SerializationException(ex.Message, ex);
      }
      catch (OverflowException ex)
      {
        throw new SerializationException(ex.Message, ex);
      }
      catch (IOException ex)
      {
        throw new SerializationException(ex.Message, ex);
      }
    }

    /// <summary>
    /// Tries to deserialize data.
    /// </summary>
    /// <param name="reader">The reader.</param>
    /// <param name="stream">The stream.</param>
    /// <param name="result">The result.</param>
    public bool TryDeserialize<T>(ICustomReader<T> reader, DeserializationStream stream, out T result)
    {
      result = default;

      try
      {
        result = Deserialize(reader, stream);
        return true;
      }
      catch (SerializationException)
      {
        return false;
      }
      catch (Exception ex)
      {
        LogManager.ExceptionLog?.ErrorException(ex);
        return false;
      }
    }

    #endregion Deserialization
  }
}
