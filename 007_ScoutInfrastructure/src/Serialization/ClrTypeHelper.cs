/*
 * Maps CLR primitive types to ClrType codes and uses those codes to write and read the matching
 * value through SerializationStream and DeserializationStream. GetClrType picks a code from a
 * value or a Type. WriteClrType casts a boxed value to the primitive for its code and writes it,
 * and ReadClrType reads that primitive back boxed. No type information goes into the stream, so
 * the reader must pass the same code the writer used.
 */
using System;

namespace Scout.Infrastructure.Serialization
{
  public static class ClrTypeHelper
  {
    /// <summary>
    /// Returns the CLR type of the specified value.
    /// </summary>
    /// <param name="value">The value.</param>
    public static ClrType GetClrType(ValueType value)
    {
      // GetType is called on the value directly, so a null argument throws here instead of
      // producing a code.
      var type = value.GetType();
      return GetClrType(type);
    }

    /// <summary>
    /// Returns the CLR type of the specified type.
    /// </summary>
    /// <param name="type">The CLR type.</param>
    public static ClrType GetClrType(Type type)
    {
      // Enums are reduced to their underlying integer type, so an enum backed by byte gets
      // ClrType.Byte and travels as one byte.
      if (type.IsEnum)
      {
        type = Enum.GetUnderlyingType(type);
      }

      if (type == typeof(byte))
      {
        return ClrType.Byte;
      }

      if (type == typeof(sbyte))
      {
        return ClrType.SByte;
      }

      if (type == typeof(short))
      {
        return ClrType.Int16;
      }

      if (type == typeof(ushort))
      {
        return ClrType.UInt16;
      }

      if (type == typeof(int))
      {
        return ClrType.Int32;
      }

      if (type == typeof(uint))
      {
        return ClrType.UInt32;
      }

      if (type == typeof(long))
      {
        return ClrType.Int64;
      }

      if (type == typeof(ulong))
      {
        return ClrType.UInt64;
      }

      if (type == typeof(float))
      {
        return ClrType.Single;
      }

      if (type == typeof(double))
      {
        return ClrType.Double;
      }

      if (type == typeof(bool))
      {
        return ClrType.Boolean;
      }

      if (type == typeof(char))
      {
        return ClrType.Char;
      }

      // ScoutString and string share the String code; both are written as text and read back as
      // ScoutString.
      if (type == typeof(ScoutString))
      {
        return ClrType.String;
      }

      if (type == typeof(string))
      {
        return ClrType.String;
      }

      // Any unmatched type, such as decimal or DateTime, falls through to String and is therefore
      // stored only as its ToString text.
      return ClrType.String;
    }

    /// <summary>
    /// Writes the type of the CLR.
    /// </summary>
    /// <param name="stream">The stream.</param>
    /// <param name="valueType">Type of the value.</param>
    /// <param name="value">The value.</param>
    public static void WriteClrType(SerializationStream stream, ClrType valueType, ValueType value)
    {
      // A null value writes nothing at all; DeserializationStream.ReadObject reads a boolean
      // presence flag before calling ReadClrType, so absence has to be recorded around this call.
      if (value == null)
      {
        return;
      }

      if (valueType == ClrType.Byte)
      {
        // Each cast is an unboxing, which needs the exact boxed type: a boxed int with
        // ClrType.Byte throws InvalidCastException, while a boxed enum unboxes to its underlying
        // type.
        stream.Write((byte)value);
        return;
      }

      if (valueType == ClrType.SByte)
      {
        stream.Write((sbyte)value);
        return;
      }

      if (valueType == ClrType.Int16)
      {
        stream.Write((short)value);
        return;
      }

      if (valueType == ClrType.UInt16)
      {
        stream.Write((ushort)value);
        return;
      }

      if (valueType == ClrType.Int32)
      {
        stream.Write((int)value);
        return;
      }

      if (valueType == ClrType.UInt32)
      {
        stream.Write((uint)value);
        return;
      }

      if (valueType == ClrType.Int64)
      {
        stream.Write((long)value);
        return;
      }

      if (valueType == ClrType.UInt64)
      {
        stream.Write((ulong)value);
        return;
      }

      if (valueType == ClrType.Single)
      {
        stream.Write((float)value);
        return;
      }

      if (valueType == ClrType.Double)
      {
        stream.Write((double)value);
        return;
      }

      if (valueType == ClrType.Boolean)
      {
        stream.Write((bool)value);
        return;
      }

      if (valueType == ClrType.Char)
      {
        stream.Write((char)value);
        return;
      }

      if (valueType == ClrType.String)
      {
        // For the String code only the text of the value survives, whatever its actual type was.
        stream.Write(value.ToString());
        return;
      }
    }

    /// <summary>
    /// Reads CLR type from a stream.
    /// </summary>
    /// <param name="stream">The stream.</param>
    /// <param name="valueType">Type of the value.</param>
    public static ValueType ReadClrType(DeserializationStream stream, ClrType valueType)
    {
      // Each branch reads the same width the matching WriteClrType branch wrote, so a wrong code
      // shifts every later read in the stream.
      if (valueType == ClrType.Byte)
      {
        return stream.ReadByte();
      }

      if (valueType == ClrType.SByte)
      {
        return stream.ReadSByte();
      }

      if (valueType == ClrType.Int16)
      {
        return stream.ReadInt16();
      }

      if (valueType == ClrType.UInt16)
      {
        return stream.ReadUInt16();
      }

      if (valueType == ClrType.Int32)
      {
        return stream.ReadInt32();
      }

      if (valueType == ClrType.UInt32)
      {
        return stream.ReadUInt32();
      }

      if (valueType == ClrType.Int64)
      {
        return stream.ReadInt64();
      }

      if (valueType == ClrType.UInt64)
      {
        return stream.ReadUInt64();
      }

      if (valueType == ClrType.Single)
      {
        return stream.ReadSingle();
      }

      if (valueType == ClrType.Double)
      {
        return stream.ReadDouble();
      }

      if (valueType == ClrType.Boolean)
      {
        return stream.ReadBoolean();
      }

      if (valueType == ClrType.Char)
      {
        return stream.ReadChar();
      }

      if (valueType == ClrType.String)
      {
        // The string is wrapped in ScoutString because the return type is ValueType and a string
        // is a reference type.
        return (ScoutString)stream.ReadString();
      }

      // An unrecognized code returns null without consuming any bytes.
      return null;
    }
  }
}
