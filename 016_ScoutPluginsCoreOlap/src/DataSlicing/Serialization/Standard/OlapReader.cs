using System;
using System.IO;
using JetBrains.Annotations;

using Scout.Plugins.Core.Olap.Core.DataValidation;
using Scout.Infrastructure.Serialization;
using Scout.Infrastructure.Geo;

namespace Scout.Plugins.Core.Olap.DataSlicing.Serialization.Standard
{
	/// <summary>
	/// Система-переводчик для чтения двоичных данных POCO
	/// </summary>
	public class OlapReader : IDisposable
	{
		/// <summary>
		/// Для построения класса требуется поток для обработки
		/// </summary>
		public OlapReader(MemoryStream stream)
		{
			_stream = stream;
			// -1 means no partially read byte is pending; the next bit read fetches a fresh byte.
			_bitIndex = -1;
		}


		#region BOOLEANS

		/// <summary>
		/// PopBit
		/// </summary>
		/// <returns></returns>
		public bool ReadBoolean()
		{
			return PopBit();
		}


		/// <summary>
		/// Exists -> [HasValue -> [Value]]
		/// </summary>
		/// <returns></returns>
		public bool? ReadNullableBoolean()
		{
			//Exists
			if (!PopBit()) return null;

			//[Value]
			return PopBit();
		}

		#endregion


		#region INTEGERAL



		/// <summary>
		/// Byte {byte.MinValue, byte.MaxValue}
		/// </summary>
		/// <returns></returns>
		public byte ReadByte()
		{
			// Each bounded integer reads only as many bits as its range needs, so the reader must
			// use exactly the bounds the writer used.
			return (byte)ReadInt64(new CoreValidationIntegerValueBounds(byte.MinValue, byte.MaxValue));
		}

		/// <summary>
		/// Byte {bounds.Min, bounds.Max}
		/// </summary>
		/// <returns></returns>
		public byte ReadByte(CoreValidationIntegerValueBounds bounds)
		{
			return (byte)ReadInt64(bounds);
		}



		/// <summary>
		/// SByte {sbyte.MinValue, sbyte.MaxValue}
		/// </summary>
		/// <returns></returns>
		public sbyte ReadSByte()
		{
			return (sbyte)ReadInt64(new CoreValidationIntegerValueBounds(sbyte.MinValue, sbyte.MaxValue));
		}

		/// <summary>
		/// SByte {bounds.Min, bounds.Max}
		/// </summary>
		/// <returns></returns>
		public sbyte ReadSByte(CoreValidationIntegerValueBounds bounds)
		{
			return (sbyte)ReadInt64(bounds);
		}



		/// <summary>
		/// Int16 {short.MinValue, short.MaxValue}
		/// </summary>
		/// <returns></returns>
		public Int16 ReadInt16()
		{
			return (short)ReadInt64(new CoreValidationIntegerValueBounds(short.MinValue, short.MaxValue));
		}

		/// <summary>
		/// Int16 {bounds.Min, bounds.Max}
		/// </summary>
		/// <returns></returns>
		public Int16 ReadInt16(CoreValidationIntegerValueBounds bounds)
		{
			return (short)ReadInt64(bounds);
		}



		/// <summary>
		/// UInt16 {ushort.MinValue, ushort.MaxValue}
		/// </summary>
		/// <returns></returns>
		public UInt16 ReadUInt16()
		{
			return (ushort)ReadInt64(new CoreValidationIntegerValueBounds(ushort.MinValue, ushort.MaxValue));
		}

		/// <summary>
		/// UInt16 {bounds.Min, bounds.Max}
		/// </summary>
		/// <returns></returns>
		public UInt16 ReadUInt16(CoreValidationIntegerValueBounds bounds)
		{
			return (ushort)ReadInt64(bounds);
		}


		/// <summary>
		/// Int32 {int.MinValue, int.MaxValue}
		/// </summary>
		/// <returns></returns>
		public Int32 ReadInt32()
		{
			return (int)ReadInt64(new CoreValidationIntegerValueBounds(int.MinValue, int.MaxValue));
		}
		/// <summary>
		/// Int32 {bounds.Min, bounds.Max}
		/// </summary>
		/// <returns></returns>
		public Int32 ReadInt32(CoreValidationIntegerValueBounds bounds)
		{
			return (int)ReadInt64(bounds);
		}



		/// <summary>
		/// UInt32 {uint.MinValue, uint.MaxValue}
		/// </summary>
		/// <returns></returns>
		public UInt32 ReadUInt32()
		{
			return (uint)ReadInt64(new CoreValidationIntegerValueBounds(uint.MinValue, uint.MaxValue));
		}
		/// <summary>
		/// UInt32 {bounds.Min, bounds.Max}
		/// </summary>
		/// <returns></returns>
		public UInt32 ReadUInt32(CoreValidationIntegerValueBounds bounds)
		{
			return (uint)ReadInt64(bounds);
		}


		/// <summary>
		/// Int64 {long.MinValue, long.MaxValue}
		/// </summary>
		/// <returns></returns>
		public Int64 ReadInt64()
		{
			return ReadInt64(new CoreValidationIntegerValueBounds(long.MinValue, long.MaxValue));
		}

		/// <summary>
		/// Int64 {bounds.Min, bounds.Max}
		/// </summary>
		/// <returns></returns>
		public Int64 ReadInt64(CoreValidationIntegerValueBounds bounds)
		{
			// Reversed bounds collapse to the single value max.
			Int64 max = bounds.Max, min = bounds.Min;
			if (max < min)
				min = max;

			var range = 0UL;

			// When min == max == 0 the range stays 0 and the width is 1.
			if (min >= 0 && max > 0)
				range = (ulong)(max - min);

			if (min < 0 && max >= 0)
				range = (ulong)(max + -min);

			if (min < 0 && max < 0)
				range = (ulong)(-min - -max);

			var width = 1;

			// Width is the number of bits needed for range + 1 values. Example: bounds 0..255 give
			// a range of 255, 256 values and 8 bits; bounds 0..1000 give 10 bits.
			if (range <= Int64.MaxValue) 
			{
				// For full Int64 bounds the range exceeds Int64.MaxValue, so the else branch uses
				// 64 bits.
				var range2 = range + 1; // +1 for zero base
				ulong testWidth;

				for (testWidth = 2; testWidth < range2; testWidth = testWidth*2)
				{
					width++;
				}
			}
			else
			{
				width = 64;
			}


			var value = 0ul;
			// First finish any partly consumed byte bit by bit, so whole bytes can then be read
			// aligned.
			while (width > 0 && _bitIndex > -1)
			{
				var isBit = PopBit();

				width--;
				value <<= 1;

				if (isBit)
				{
					value += 1;
				}
			}

			// Whole bytes are read straight from the stream, most significant first.
			while (width >= 8)
			{
				var b = PopByte();

				value <<= 8;

				value += b;
				width -= 8;
			}

			// Leftover bits, fewer than 8, begin a new partial byte.
			while (width > 0)
			{
				var isBit = PopBit();
				width--;
				value <<= 1;

				if (isBit)
				{
					value += 1;
				}
			}

			// The value was stored as an offset from min; wrapping ulong arithmetic restores the
			// signed value.
			if (min > 0)
				value += (ulong)min;
			else
				value -= (ulong)(-min);


			return (Int64)value;
		}


		/// <summary>
		/// Основная форма формата, используемого для записи счетчиков, которые часто выглядит следующим образом:
		/// 1 для счетчиков равных 0
		/// 0 + 1 + Int32 для счетчиков <= Int32.MaxValue
		/// 0 + 0 + Byte for counts <= 255
		/// </summary>
		/// <returns></returns>
		public Int32 ReadCount()
		{
			//EvenZero
			if (ReadBoolean()) return 0;

			//Is(Big) -> [HasInt32]
			return ReadBoolean() ? ReadInt32() : (byte)ReadByte();
		}

		#endregion


		#region REALS

		/// <summary>
		/// Double
		/// </summary>
		/// <returns></returns>
		public Double ReadDouble()
		{
			// Raw IEEE bits read through a full 64-bit Int64, so no width is saved.
			return BitConverter.Int64BitsToDouble(ReadInt64());
		}
		/// <summary>
		/// Double
		/// </summary>
		/// <returns></returns>
		public Double ReadDouble(CoreValidationRealValueBounds bounds, DecimalPlaces decimalPlaces)
		{
			// Fixed-point read: the value is scaled by 10^decimals and bounded. Example: bounds
			// 0..100 with 2 decimals give 0..10000, which takes 14 bits.
			var decimals = (byte)decimalPlaces;
			var multiplier = (int)Math.Round(Math.Pow(10, decimals));

			// The bounds are rounded before scaling, as OlapWriter does, or a bound such as
			// 0.1237 gives 123 here against the writer's 124 and every value read is shifted.
			long
				min = (long)(Math.Round(bounds.Min, decimals) * multiplier),
				max = (long)(Math.Round(bounds.Max, decimals) * multiplier);

			return ReadInt64(new CoreValidationIntegerValueBounds(min, max)) / (double)multiplier;
		}

		#endregion


		#region TIME

		/// <summary>
		/// DateTime (Stored as a 64bit Int64 which represents MS since DateTime.MinValue, no localization offset)
		/// </summary>
		/// <returns></returns>
		public DateTime ReadDateTime()
		{
			// Stored in milliseconds, so sub-millisecond ticks are not restored, and Kind is
			// Unspecified.
			return new DateTime(this.ReadInt64() * TimeSpan.TicksPerMillisecond);
		}

		/// <summary>
		/// TimeSpan
		/// </summary>
		/// <returns></returns>
		public TimeSpan ReadTimeSpan()
		{
			return new TimeSpan(ReadInt64() * TimeSpan.TicksPerMillisecond);
		}

		#endregion


		#region CUSTOM

		/// <summary>
		/// String
		/// </summary>
		/// <returns></returns>
		public String ReadString()
		{
			// The length is a full-width Int32, and each byte is then read through the bit stream.
			var length = this.ReadInt32();
			if (length == 0) return "";

			var bytes = new byte[length];
			for (var i = 0; i < length; i++)
			{
				bytes[i] = this.ReadByte();
			}

			// Encoding.Default depends on the machine's code page, so both sides must run with the
			// same one.
			return System.Text.Encoding.Default.GetString(bytes);
		}


		/// <summary>
		/// SliceTimeOffset
		/// </summary>
		/// <returns></returns>
		public SliceTimeOffset ReadSliceTimeOffset()
		{
			// Read as a full 64-bit integer, then narrowed to int.
			return new SliceTimeOffset((int)ReadInt64());
		}

		#endregion


		/// <summary>
		/// Считывает значение соответствующего типа из потока. Если тип является классом Serialize, выдает
		/// исключение.
		/// </summary>
		/// <param name="type"></param>
		/// <returns></returns>
		[CanBeNull]
		public ValueType ReadValueType(ClrType type)
		{
			switch (type)
			{
			case ClrType.Other:
				throw new System.Runtime.Serialization.SerializationException();
			case ClrType.Byte:
				return ReadByte();
			case ClrType.Sbyte:
				return ReadSByte();
			case ClrType.Int16:
				return ReadInt16();
			case ClrType.UInt16:
				return ReadUInt16();
			case ClrType.Int32:
				return ReadInt32();
			case ClrType.UInt32:
				return ReadUInt32();
			case ClrType.Int64:
				return ReadInt64();
			case ClrType.UInt64:
				throw new System.Runtime.Serialization.SerializationException();
			case ClrType.Float:
				// Float is also read as a 64-bit double, then narrowed so the boxed result is a
				// float.
				return (float)ReadDouble();
			case ClrType.Double:
				return ReadDouble();
			case ClrType.Boolean:
				return ReadBoolean();
			case ClrType.Char:
				// A char is stored as a one-character string; an empty string throws here.
				return ReadString()[0];
			case ClrType.ScoutString:
				return (ScoutString)ReadString();
			default:
				throw new ArgumentOutOfRangeException(nameof(type));
			}
		}


		public Location ReadLocation()
		{
			var latDegrees = ReadDouble();
			var lonDegrees = ReadDouble();

			return new Location(latDegrees, lonDegrees);
		}


		public Location3D ReadLocation3D()
		{
			var latDegrees = ReadDouble();
			var lonDegrees = ReadDouble();

			double? alt = null;
			// The altitude is optional: a presence bit comes first, and a double follows only when
			// it is set.
			var hasAlt = ReadBoolean();
			if (hasAlt)
				alt = ReadDouble();

			var loc = new Location(latDegrees, lonDegrees);

			return new Location3D(loc, alt);
		}


		#region Обработка

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		private bool PopBit()
		{
			// Bits are taken most significant first; after bit 7 the index returns to -1 so the
			// next call loads a new byte.
			if (_bitIndex == -1)
				_currentByte = PopByte();

			_bitIndex++;

			switch (_bitIndex)
			{
			case 0: return (_currentByte & 0x80) != 0;
			case 1: return (_currentByte & 0x40) != 0;
			case 2: return (_currentByte & 0x20) != 0;
			case 3: return (_currentByte & 0x10) != 0;
			case 4: return (_currentByte & 0x08) != 0;
			case 5: return (_currentByte & 0x04) != 0;
			case 6: return (_currentByte & 0x02) != 0;
			case 7: _bitIndex = -1; return (_currentByte & 0x01) != 0;
			default:
				throw new IOException("Ошибка при чтении");
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		private byte PopByte()
		{
			// At end of stream ReadByte returns -1, which the cast turns into 255 with no error.
			var value = _stream.ReadByte();
			return (byte)value;
		}

		#endregion


		#region Поля

		private MemoryStream _stream;
		private byte _currentByte;
		private Int32 _bitIndex;

		#endregion


		/// <summary>
		/// Освободить ресурсы используемые ридером.
		/// </summary>
		public void Dispose()
		{
			_stream.Dispose();
		}
	}
}
