/*
 * Packs values into a bit stream on a MemoryStream, most significant bit first. Integers, scaled
 * doubles, dates, times and string bytes all go through WriteInt64. It clamps the value to its
 * bounds, stores the offset from the lower bound and uses only as many bits as the bound range
 * needs, so a reader must apply the same bounds to get the same width. Bits collect in
 * _currentByte until eight are full, and Dispose must be called to flush the last partial byte.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Text;
using Scout.Infrastructure.Geo;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Olap.Core.DataValidation;

namespace Scout.Plugins.Core.Olap.DataSlicing.Serialization.Standard
{
	public class OlapWriter : IDisposable
	{
		private readonly MemoryStream _stream;

		private byte _currentByte;
		/// <summary>
		/// Position of the last bit set in _currentByte, counting 0 as the high bit; -1 means no
		/// partial byte is pending.
		/// </summary>
		private int _bitIndex;

		public OlapWriter(MemoryStream stream)
		{
			_stream = stream;
			_bitIndex = -1;
		}

		#region Public methods
		public void WriteBoolean(bool data)
		{
			PushBit(data);
		}

		public void WriteNullableBoolean(bool? data)
		{
			// Null is one 0 bit; false is 1 then 0; true is 1 then 1.
			if (data == null)
			{
				PushBit(false);
				return;
			}

			if (data == false)
			{
				PushBit(true);
				PushBit(false);
			}
			else if (data == true)
			{
				PushBit(true);
				PushBit(true);
			}
		}

		public void WriteByte(byte data)
		{
			WriteInt64(data, new CoreValidationIntegerValueBounds(byte.MinValue, byte.MaxValue));
		}

		public void WriteByte(byte data, CoreValidationIntegerValueBounds bounds)
		{
			WriteInt64(data, bounds);
		}

		public void WriteSByte(sbyte data)
		{
			WriteInt64(data, new CoreValidationIntegerValueBounds(sbyte.MinValue, sbyte.MaxValue));
		}

		public void WriteSByte(sbyte data, CoreValidationIntegerValueBounds bounds)
		{
			WriteInt64(data, bounds);
		}

		public void WriteInt16(Int16 data)
		{
			WriteInt64(data, new CoreValidationIntegerValueBounds(Int16.MinValue, Int16.MaxValue));
		}

		public void WriteInt16(Int16 data, CoreValidationIntegerValueBounds bounds)
		{
			WriteInt64(data, bounds);
		}

		public void WriteUInt16(UInt16 data)
		{
			WriteInt64(data, new CoreValidationIntegerValueBounds(UInt16.MinValue, UInt16.MaxValue));
		}

		public void WriteUInt16(UInt16 data, CoreValidationIntegerValueBounds bounds)
		{
			WriteInt64(data, bounds);
		}

		public void WriteInt32(Int32 data)
		{
			WriteInt64(data, new CoreValidationIntegerValueBounds(Int32.MinValue, Int32.MaxValue));
		}

		public void WriteInt32(Int32 data, CoreValidationIntegerValueBounds bounds)
		{
			WriteInt64(data, bounds);
		}

		public void WriteUInt32(UInt32 data)
		{
			WriteInt64(data, new CoreValidationIntegerValueBounds(UInt32.MinValue, UInt32.MaxValue));
		}

		public void WriteUInt32(UInt32 data, CoreValidationIntegerValueBounds bounds)
		{
			WriteInt64(data, bounds);
		}

		public void WriteInt64(Int64 data)
		{
			WriteInt64(data, new CoreValidationIntegerValueBounds(Int64.MinValue, Int64.MaxValue));
		}

		public void WriteInt64(Int64 data, CoreValidationIntegerValueBounds bounds)
		{
			Int64 boundsMax = bounds.Max;
			Int64 boundsMin = bounds.Min;
			// An inverted range collapses to the lower bound, and out-of-range values are clamped
			// silently.
			if (boundsMax < boundsMin) boundsMax = boundsMin;
			if (data < boundsMin) data = boundsMin;
			if (data > boundsMax) data = boundsMax;

			UInt64 boundsRange = 0;
			UInt64 dataValue = 0;

			if (boundsMin >= 0 && boundsMax > 0)
				boundsRange = (UInt64) (boundsMax - boundsMin);

			if (boundsMin < 0 && boundsMax >= 0)
				boundsRange = (UInt64) (boundsMax + -boundsMin);

			if (boundsMin < 0 && boundsMax < 0)
				boundsRange = (UInt64) (-boundsMin - -boundsMax);

			// Offset from the lower bound. For example, -3 within -10..10 stores 7, and the range
			// of 20 gives it 5 bits.
			if (boundsMin >= 0)
			{
				dataValue = (UInt64) (data - boundsMin);
			}
			else
			{
				dataValue = (UInt64) (-boundsMin + data);
			}
			#region Calculate bits to save
			// The width is the smallest n ≥ 1 with 2^n ≥ range + 1. Bounds 0..255 stop at rangeVal
			// 256 with 8 bits, while 5..5 give range 0 and still use 1 bit. Full Int64 bounds
			// exceed Int64.MaxValue and take 64 bits.
			Int32 bitsToSave = 1;
			UInt64 rangeRightBorder = boundsRange + 1,
				rangeVal = 2;
			if (boundsRange <= Int64.MaxValue)
			{
				while (rangeVal < rangeRightBorder)
				{
					bitsToSave++;
					rangeVal = rangeVal*2;
				}
			}
			else
			{
				bitsToSave = 64;
			}
			#endregion

			// Bits go first one at a time until the pending byte is complete, then as whole bytes
			// straight to the stream, then as leftover bits. For 7 in 5 bits (00111) with five
			// bits pending, 0,0,1 complete that byte and 1,1 start the next.
			int bitI = 64 - bitsToSave; // set position of bit (from left)
			while (_bitIndex > -1 && bitsToSave > 0)
			{
				PushBit(GetBit(dataValue, bitI));
				bitI++;
				bitsToSave--;
			}
			while (bitsToSave >= 8)
			{
				PushByte(GetByte(dataValue, bitI));
				bitI += 8;
				bitsToSave -= 8;
			}
			while (bitsToSave > 0)
			{
				PushBit(GetBit(dataValue, bitI));
				bitI++;
				bitsToSave--;
			}
		}

		public void WriteCount(Int32 data)
		{
			// Zero costs one 1 bit. Other counts write 0, then either 0 plus 8 bits (up to 255) or
			// 1 plus 32 bits, so a count of 3 takes 10 bits.
			if (data == 0)
			{
				PushBit(true);
				return;
			}

			PushBit(false);

			if (data > 255)
			{
				PushBit(true);
				WriteInt32(data);
			}
			else
			{
				PushBit(false);
				WriteByte((Byte) data);
			}
		}

		public void WriteDouble(Double data)
		{
			#region Chart V1
			// The raw IEEE 754 bit pattern is written as a full-range Int64, which always takes 64
			// bits.
			Int64 dataVal = BitConverter.DoubleToInt64Bits(data);
			WriteInt64(dataVal);
			#endregion
		}

		public void WriteDouble(Double data, CoreValidationRealValueBounds bounds, DecimalPlaces decimalPlaces)
		{
			#region Chart V1
			// Fixed point: when decimalPlaces converts to 2, 3.14159 becomes 314 and bounds 0..10
			// become 0..1000, a range that needs 10 bits.
			Byte dec = (Byte) decimalPlaces;
			Int32 multiplier = (Int32) Math.Round(Math.Pow(10.0D, dec));
			Int64 dataValue = (Int64) Math.Round(Math.Round(data, dec)*multiplier);
			// The bounds are truncated exactly as OlapReader.ReadDouble truncates them.
			Int64 boundsMin = (Int64) (Math.Round(bounds.Min, dec)*multiplier);
			Int64 boundsMax = (Int64) (Math.Round(bounds.Max, dec)*multiplier);
			WriteInt64(dataValue, new CoreValidationIntegerValueBounds(boundsMin, boundsMax));
			#endregion
		}

		public void WriteDateTime(DateTime date)
		{
			#region Chart V1
			
			// Milliseconds since DateTime.MinValue; the Kind and any ticks below a millisecond are
			// lost.
			Int64 dataValue = date.Ticks / TimeSpan.TicksPerMillisecond;
			WriteInt64(dataValue);
			#endregion
		}

		public void WriteTimeSpan(TimeSpan timeSpan)
		{
			#region Chart V1
			// The cast truncates fractional milliseconds toward zero.
			Int64 dataValue = (Int64)timeSpan.TotalMilliseconds;
			WriteInt64(dataValue);
			#endregion
		}

		public void WriteString(String data)
		{
			// Null and the empty string both write length 0.
			if (data == null)
			{
				WriteInt32(0);
				return;
			}
			// Encoding.Default varies by platform. The length counts encoded bytes, and each byte
			// is then written as 8 bits.
			Byte[] strbytes = Encoding.Default.GetBytes(data);
			WriteInt32(strbytes.Length);
			foreach (Byte item in strbytes) WriteByte(item);
		}

		public void WriteLocation(Location location)
		{
			WriteDouble(location.Latitude);
			WriteDouble(location.Longitude);
		}

		public void WriteLocation3D(Location3D location)
		{
			WriteDouble(location.Location.Latitude);
			WriteDouble(location.Location.Longitude);
			// A presence bit tells the reader whether a third double follows.
			WriteBoolean(location.AltitudeM.HasValue);
			if (location.AltitudeM.HasValue)
				WriteDouble(location.AltitudeM.Value);
		}

		public void WriteSliceTimeOffset(SliceTimeOffset timeOffset)
		{
			WriteInt64(timeOffset.TotalMilliseconds);
		}

		public void WriteValueType(ValueType value, ClrType type)
		{
			switch (type)
			{
				case ClrType.Unknown:
					throw new SerializationException();
				case ClrType.Byte:
					WriteByte(Convert.ToByte(value));
					break;
				case ClrType.SByte:
					WriteSByte(Convert.ToSByte(value));
					break;
				case ClrType.Int16:
					WriteInt16(Convert.ToInt16(value));
					break;
				case ClrType.UInt16:
					WriteUInt16(Convert.ToUInt16(value));
					break;
				case ClrType.Int32:
					WriteInt32(Convert.ToInt32(value));
					break;
				case ClrType.UInt32:
					WriteUInt32(Convert.ToUInt32(value));
					break;
				case ClrType.Int64:
					WriteInt64(Convert.ToInt64(value));
					break;
				case ClrType.UInt64:
					throw new SerializationException();
				// Single is widened to double and sent in the 64-bit raw form; a Guid goes out as
				// its string text.
				case ClrType.Single:
					WriteDouble(Convert.ToDouble(value));
					break;
				case ClrType.Double:
					WriteDouble(Convert.ToDouble(value));
					break;
				case ClrType.Boolean:
					WriteBoolean(Convert.ToBoolean(value));
					break;
				case ClrType.String:
					WriteString(value.ToString());
					break;
				case ClrType.Guid:
					WriteString(value.ToString());
					break;
				default:
					throw new ArgumentOutOfRangeException("type");
			}
		}
		#endregion

		#region Primitives
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		private bool GetBit(ulong data, int bitIndex)
		{
			// Indices count from the most significant bit, so index 0 reads bit 63.
			Int32 shiftCount = (64 - 1) - bitIndex;
			UInt64 shiftedInt = data >> shiftCount;
			return (1 & shiftedInt) == 1;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		private byte GetByte(ulong data, Int32 startIndex)
		{
			if (startIndex > 56) throw new InvalidDataException("Невозможно получить целый байт. Остаток данных слишком мал");

			Int32 shiftCount = (64 - startIndex) - 8;
			return (byte) (data >> shiftCount);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		private void PushBit(bool bit)
		{
			// Only 1 bits need setting, because the buffer is cleared after every flush.
			_bitIndex++;
			if (bit)
			{
				switch (_bitIndex)
				{
					case 0:
						_currentByte = (byte) (_currentByte | 0x80);
						break;
					case 1:
						_currentByte = (byte) (_currentByte | 0x40);
						break;
					case 2:
						_currentByte = (byte) (_currentByte | 0x20);
						break;
					case 3:
						_currentByte = (byte) (_currentByte | 0x10);
						break;
					case 4:
						_currentByte = (byte) (_currentByte | 0x08);
						break;
					case 5:
						_currentByte = (byte) (_currentByte | 0x04);
						break;
					case 6:
						_currentByte = (byte) (_currentByte | 0x02);
						break;
					case 7:
						_currentByte = (byte) (_currentByte | 0x01);
						break;
				}
			}
			// The eighth bit flushes the byte and resets the index to -1. This is what lets
			// WriteInt64 switch to whole bytes.
			if (_bitIndex == 7)
			{
				PushByte(_currentByte);
				_currentByte = 0;
				_bitIndex = -1;
			}
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		private void PushByte(byte data)
		{
			_stream.WriteByte(data);
		}

		public void Dispose()
		{
			// A partial byte is flushed with its unused low bits left as zero. The caller's
			// MemoryStream is then disposed as well.
			if (_bitIndex != -1) PushByte(_currentByte);
			_stream.Dispose();
		}
		#endregion
	}
}
