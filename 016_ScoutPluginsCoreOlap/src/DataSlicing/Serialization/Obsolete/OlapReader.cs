using System;
using System.IO;
using System.Text;
using JetBrains.Annotations;

using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.Olap.DataSlicing.Serialization.Obsolete
{
	/// <summary>
	/// Система-переводчик для чтения двоичных данных POCO
	/// </summary>
	public class OlapReader : IDisposable
	{
		private readonly BinaryReader _reader;

		/// <summary>
		/// Для конструирования класса требуется поток для обработки
		/// </summary>
		/// <param name="stream"></param>
		public OlapReader(Stream stream)
		{
			_reader = new BinaryReader(stream);
		}


		public void Dispose()
		{
			_reader.Dispose();
		}

		/// <summary>
		/// Длина может быть представлена в трех форматах, чтобы максимизировать использование:
		/// Первый байт равен 253 или меньше: длина задается первым байтом; второй байт не существует
		/// Первый байт равен 254: длина задана вторым bytee.Nth UInt16
		/// Первый байт равен 255: Длина задается вторым и последующими int32
		/// </summary>
		/// <returns></returns>
		public int ReadLength()
		{
			// Length prefix: bytes 0-253 are the length itself, 254 is followed by a UInt16, and
			// 255 by an Int32.
			var b1 = _reader.ReadByte();

			if (b1 < 254)
				return b1;

			if (b1 == 254)
				return _reader.ReadUInt16();

			return _reader.ReadInt32();
		}
		public SliceTimeOffset ReadSliceTimeOffset()
		{
			var b1 = _reader.ReadByte();
			var b2 = _reader.ReadByte();
			var b3 = _reader.ReadByte();

			// Big-endian 24-bit value, so at most 16777215 ms, about 4.66 hours. This is enough
			// for an offset within a one-hour slice.
			var milliseconds = ((b1 << 8) + b2 << 8) + b3;
			return new SliceTimeOffset(milliseconds);
		}
		/// <summary>
		/// Считать байт
		/// </summary>
		/// <returns></returns>
		public byte ReadByte()
		{
			return _reader.ReadByte();
		}


		/// <summary>
		/// Считать sbyte
		/// </summary>
		/// <returns></returns>
		public sbyte ReadSByte()
		{
			return _reader.ReadSByte();
		}

		/// <summary>
		/// Считать Int16
		/// </summary>
		/// <returns></returns>
		public Int16 ReadInt16()
		{
			return _reader.ReadInt16();
		}
		/// <summary>
		/// Считать UInt16
		/// </summary>
		/// <returns></returns>
		public ushort ReadUInt16()
		{
			return _reader.ReadUInt16();
		}


		/// <summary>
		/// Считать Int32
		/// </summary>
		/// <returns></returns>
		public Int32 ReadInt32()
		{
			return _reader.ReadInt32();
		}
		/// <summary>
		/// Считать UInt32
		/// </summary>
		/// <returns></returns>
		public UInt32 ReadUInt32()
		{
			return _reader.ReadUInt32();
		}


		/// <summary>
		/// Считать Int64
		/// </summary>
		/// <returns></returns>
		public Int64 ReadInt64()
		{
			return _reader.ReadInt64();
		}
		/// <summary>
		/// Считать UInt64
		/// </summary>
		/// <returns></returns>
		public UInt64 ReadUInt64()
		{
			return _reader.ReadUInt64();
		}


		/// <summary>
		/// Считать float
		/// </summary>
		/// <returns></returns>
		public float ReadFloat()
		{
			return _reader.ReadSingle();
		}

		/// <summary>
		/// Считать double
		/// </summary>
		/// <returns></returns>
		public double ReadDouble()
		{
			return _reader.ReadDouble();
		}

		/// <summary>
		/// Считать char
		/// </summary>
		/// <returns></returns>
		public char ReadChar()
		{
			return _reader.ReadChar();
		}

		/// <summary>
		/// Считать bool
		/// </summary>
		/// <returns></returns>
		public bool ReadBoolean()
		{
			// Only the byte 1 reads as true; any other byte, including 2, reads as false.
			return _reader.ReadByte() == 1;
		}
		/// <summary>
		/// Read bool?
		/// </summary>
		/// <returns></returns>
		public bool? ReadNullableBoolean()
		{
			var b = _reader.ReadByte();
			// 0 is null, 1 is true and anything else is false, matching the writer's use of 2 for
			// false.
			return b == 0 ? (bool?)null : b == 1;
		}

		/// <summary>
		/// Считать string
		/// </summary>
		/// <returns></returns>
		public String ReadString()
		{
			var length = ReadLength();
			// A length of zero yields an empty string, so a null written by the writer reads back
			// as "".
			return length > 0 ? Encoding.UTF8.GetString(_reader.ReadBytes(length)) : string.Empty;
		}


		/// <summary>
		/// Считать DateTime
		/// </summary>
		/// <returns></returns>
		public DateTime ReadDateTime()
		{
			// Ticks are read raw, so Kind comes back as Unspecified.
			return new DateTime(_reader.ReadInt64());
		}
		/// <summary>
		/// Считать TimeSpan
		/// </summary>
		/// <returns></returns>
		public TimeSpan ReadTimeSpan()
		{
			return new TimeSpan(_reader.ReadInt64());
		}

		/// <summary>
		/// Считывает значение соответствующего типа из потока. Если тип является классом Serialize или ничего не делает.
		/// </summary>
		/// <param name="valueType"></param>
		/// <returns></returns>
		[CanBeNull]
		public ValueType ReadValueType(ClrType valueType)
		{
			if (valueType == ClrType.Byte) return _reader.ReadByte();
			if (valueType == ClrType.Sbyte) return _reader.ReadSByte();
			if (valueType == ClrType.Int16) return _reader.ReadInt16();
			if (valueType == ClrType.UInt16) return _reader.ReadUInt16();
			if (valueType == ClrType.Int32) return _reader.ReadInt32();
			if (valueType == ClrType.UInt32) return _reader.ReadUInt32();
			if (valueType == ClrType.Int64) return _reader.ReadInt64();
			if (valueType == ClrType.UInt64) return _reader.ReadUInt64();
			if (valueType == ClrType.Float) return _reader.ReadSingle();
			if (valueType == ClrType.Double) return _reader.ReadDouble();
			if (valueType == ClrType.Boolean) return _reader.ReadBoolean();
			if (valueType == ClrType.Char) return _reader.ReadChar();
			// Any type not listed below returns null and consumes nothing from the stream.
			if (valueType == ClrType.ScoutString) return (ScoutString)_reader.ReadString();
			return null;
		}
	}
}
