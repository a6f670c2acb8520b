using System;
using System.IO;
using System.Text;
using JetBrains.Annotations;

using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.Olap.DataSlicing.Serialization.Obsolete
{
	/// <summary>
	/// Двоичная сериализация с учетом многих преимуществ перед BinaryFormatter
	/// </summary>
	public class OlapWriter : IDisposable
	{
		private readonly BinaryWriter _writer;

		/// <summary>
		/// Документер должен знать о целевом потоке при построении
		/// </summary>
		/// <param name="stream"></param>
		public OlapWriter(Stream stream)
		{
			_writer = new BinaryWriter(stream);
		}


		public void Dispose()
		{
			_writer.Dispose();
		}

		/// <summary>
		/// Длина может быть представлена в трех форматах, чтобы максимизировать использование:
		/// Первый байт равен 253 или меньше: длина задается первым байтом; второй байт не существует
		/// Первый байт равен 254: длина задана вторым bytee.Nth UInt16
		/// Первый байт равен 255: Длина задается вторым и последующими int32
		/// </summary>
		/// <param name="length"></param>
		public void WriteLength(Int32 length)
		{
			// Negative lengths are written as zero.
			if (length < 0)
				length = 0;

			// Lengths up to 252 take one byte. Exactly 253 takes the 254 + UInt16 form, even
			// though the reader would accept it as a single byte.
			if (length < 253)
				_writer.Write((byte)length);
			else if (length <= 65535)
			{
				_writer.Write((byte)254);
				_writer.Write((UInt16)length);
			}
			else
			{
				_writer.Write((byte)255);
				_writer.Write(length);
			}
		}
		public void WriteSliceTimeOffset(SliceTimeOffset offset)
		{
			// Only the low 24 bits are written, big-endian. Offsets of 16777216 ms or more, or
			// negative offsets, lose their high bits.
			_writer.Write((byte)((offset.TotalMilliseconds >> 16) & 0xFF));
			_writer.Write((byte)((offset.TotalMilliseconds >> 8) & 0xFF));
			_writer.Write((byte)((offset.TotalMilliseconds >> 0) & 0xFF));
		}
		/// <summary>
		/// Пишет float
		/// </summary>
		/// <param name="value"></param>
		public void WriteFloat(float value)
		{
			_writer.Write(value);
		}

		/// <summary>
		/// Пишет double
		/// </summary>
		/// <param name="value"></param>
		public void WriteDouble(double value)
		{
			_writer.Write(value);
		}


		/// <summary>
		/// Пишет Int16
		/// </summary>
		/// <param name="value"></param>
		public void WriteInt16(Int16 value)
		{
			_writer.Write(value);
		}
		/// <summary>
		/// Пишет Int32
		/// </summary>
		/// <param name="value"></param>
		public void WriteInt32(Int32 value)
		{
			_writer.Write(value);
		}
		/// <summary>
		/// Пишет Int64
		/// </summary>
		/// <param name="value"></param>
		public void WriteInt64(Int64 value)
		{
			_writer.Write(value);
		}


		/// <summary>
		/// Пишет UInt16
		/// </summary>
		/// <param name="value"></param>
		public void WriteUInt16(UInt16 value)
		{
			_writer.Write(value);
		}
		/// <summary>
		/// Пишет UInt32
		/// </summary>
		/// <param name="value"></param>
		public void WriteUInt32(UInt32 value)
		{
			_writer.Write(value);
		}
		/// <summary>
		/// Пишет UInt64
		/// </summary>
		/// <param name="value"></param>
		public void WriteUInt64(UInt64 value)
		{
			_writer.Write(value);
		}


		/// <summary>
		/// Пишет byte
		/// </summary>
		/// <param name="value"></param>
		public void WriteByte(byte value)
		{
			_writer.Write(value);
		}
		/// <summary>
		/// Пишет sbyte
		/// </summary>
		/// <param name="value"></param>
		public void WriteSByte(sbyte value)
		{
			_writer.Write(value);
		}


		/// <summary>
		/// Пишет char
		/// </summary>
		/// <param name="value"></param>
		public void WriteChar(char value)
		{
			_writer.Write(value);
		}


		/// <summary>
		/// Write a string: a length then the string
		/// </summary>
		/// <param name="value">
		/// The string to write;
		/// <remarks>
		/// If it is null, or empty, then a length value of zero will be written
		/// </remarks>
		/// </param>
		public void WriteString([CanBeNull]String value)
		{
			var byteCount = 0;
			byte[] bytes = null;

			if (!string.IsNullOrEmpty(value))
			{
				bytes = Encoding.UTF8.GetBytes(value);
				byteCount = bytes.Length;
			}

			// Null and empty strings both write a zero length and no payload.
			WriteLength(byteCount);

			if (bytes != null && bytes.Length > 0)
				_writer.Write(bytes);
		}


		/// <summary>
		/// Запись булевского
		/// </summary>
		/// <param name="value"></param>
		public void WriteBoolean(bool value)
		{
			// Must stay 0/1, because the reader treats only 1 as true.
			_writer.Write(value ? (byte)1 : (byte)0);
		}


		/// <summary>
		/// Запись Nullable<Boolean>
		/// 0 = null
		/// 1 = true
		/// 2 = false
		/// </summary>
		/// <param name="value"></param>
		public void WriteNullableBoolean(bool? value)
		{
			// 2 is used for false because 0 is reserved for null.
			_writer.Write(value == null ? (byte)0 : value.Value ? (byte)1 : (byte)2);
		}


		/// <summary>
		/// Запись DateTime
		/// </summary>
		/// <param name="value"></param>
		public void WriteDateTime(DateTime value)
		{
			_writer.Write(value.Ticks);
		}
		/// <summary>
		/// Запись TimeSpan
		/// </summary>
		/// <param name="value"></param>
		public void WriteTimeSpan(TimeSpan value)
		{
			_writer.Write(value.Ticks);
		}

		public void WriteUDouble(double value, byte intergralBytes, byte fractionBytes)
		{
			// The width arguments are ignored; the full 8-byte double is always written.
			_writer.Write(value);
		}


		/// <summary>
		/// Записывает значение соответствующего типа в поток
		/// </summary>
		/// <param name="value"></param>
		/// <param name="valueType"></param>
		public void WriteValueType(ValueType value, ClrType valueType)
		{
			// A null value writes nothing, so the reader must know from elsewhere whether a value
			// is present.
			if (value == null)
				return;

			if (valueType == ClrType.Byte)
				_writer.Write((byte)value);
			else if (valueType == ClrType.Sbyte)
				_writer.Write((sbyte)value);
			else if (valueType == ClrType.Int16)
				_writer.Write((short)value);
			else if (valueType == ClrType.UInt16)
				_writer.Write((ushort)value);
			else if (valueType == ClrType.Int32)
				_writer.Write((int)value);
			else if (valueType == ClrType.UInt32)
				_writer.Write((uint)value);
			else if (valueType == ClrType.Int64)
				_writer.Write((long)value);
			else if (valueType == ClrType.UInt64)
				_writer.Write((ulong)value);
			else if (valueType == ClrType.Float)
				_writer.Write((float)value);
			else if (valueType == ClrType.Double)
				_writer.Write((double)value);
			else if (valueType == ClrType.Boolean)
				_writer.Write((bool)value);
			else if (valueType == ClrType.Char)
				_writer.Write((char)value);
			else if (valueType == ClrType.ScoutString)
				_writer.Write(value.ToString());
		}
	}
}
