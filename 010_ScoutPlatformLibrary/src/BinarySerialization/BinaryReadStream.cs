using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Scout.Platform.Library.BinarySerialization
{
	/// <summary>
	/// Ридер
	/// </summary>
	public class BinaryReadStream : IDisposable
	{
		#region Methods

		private readonly BinaryReader _reader;

		private readonly MemoryStream _memoryStream;

		/// <summary>
		/// Конструктор для десериализации.
		/// </summary>
		/// <param name="data">
		/// Массив байт, полученный при сериализации.
		/// </param>
		public BinaryReadStream(byte[] data)
		{
			// Null data is treated as an empty buffer, so the first read fails at end of stream
			// rather than on null.
			_memoryStream = new MemoryStream(data ?? new byte[0]);
			_reader = new BinaryReader(_memoryStream);
		}

		/// <summary>
		/// Проверяет, что в стриме еще есть данные
		/// </summary>
		/// <returns>
		/// True, если есть что прочитать 
		/// </returns>
		public bool CanRead()
		{
			// True while at least one unread byte remains; an empty buffer gives false.
			return _memoryStream.Position <= _memoryStream.Length - 1;
		}

		/// <summary>
		/// Делегат для десериализации класса
		/// </summary>
		/// <typeparam name="TData">
		/// Тип класса.
		/// </typeparam>
		/// <param name="stream">
		/// Бинарный поток.
		/// </param>
		/// <param name="version">
		/// Версия данных.
		/// </param>
		/// <returns>
		/// Класс.
		/// </returns>
		public delegate TData SerializationClassDelegate<out TData>(BinaryReadStream stream, byte version)
			where TData : class;

		/// <summary>
		/// Делегат для десериализации структуры
		/// </summary>
		/// <typeparam name="TData">
		/// Тип структуры
		/// </typeparam>
		/// <param name="stream">
		/// Бинарный поток
		/// </param>
		/// <param name="version">
		/// Версия данных
		/// </param>
		/// <returns></returns>
		public delegate TData SerializationStructDelegate<out TData>(BinaryReadStream stream, byte version)
			where TData : struct;

		/// <summary>
		/// Делегат для десериализации класса с параметрами
		/// </summary>
		/// <typeparam name="TData">
		/// Тип класса.
		/// </typeparam>
		/// <typeparam name="TParam">
		/// Тип передаваемого параметра
		/// </typeparam>
		/// <param name="stream">
		/// Бинарный поток.
		/// </param>
		/// <param name="version">
		/// Версия данных.
		/// </param>
		/// <param name="param">
		/// Передаваемый параметр
		/// </param>
		/// <returns>
		/// Класс.
		/// </returns>
		public delegate TData SerializationClassDelegate<out TData, in TParam>(BinaryReadStream stream, byte version, TParam param)
			where TData : class;

		/// <summary>
		/// Делегат для десериализации структуры с параметрами
		/// </summary>
		/// <typeparam name="TData">
		/// Тип структуры
		/// </typeparam>
		/// <typeparam name="TParam">
		/// Тип передаваемого параметра
		/// </typeparam>
		/// <param name="stream">
		/// Бинарный поток
		/// </param>
		/// <param name="version">
		/// Версия данных
		/// </param>
		/// <param name="param">
		/// Передаваемый параметр
		/// </param>
		/// <returns></returns>
		public delegate TData SerializationStructDelegate<out TData, in TParam>(BinaryReadStream stream, byte version,
			TParam param)
			where TData : struct;

		/// <summary>
		/// Делегат для десериализации класса с двумя параметрами
		/// </summary>
		/// <typeparam name="TData">
		/// Тип класса.
		/// </typeparam>
		/// <typeparam name="TParam1">
		/// Первый передаваемый параметр
		/// </typeparam>
		/// <typeparam name="TParam2">
		/// Второй передаваемый параметр
		/// </typeparam>
		/// <param name="stream">
		/// Бинарный поток
		/// </param>
		/// <param name="version">
		/// Версия данных
		/// </param>
		/// <param name="param1">
		/// Первый передаваемый параметр
		/// </param>
		/// <param name="param2">
		/// Второй передаваемый параметр
		/// </param>
		/// <returns></returns>
		public delegate TData SerializationClassDelegate<out TData, in TParam1, in TParam2>(BinaryReadStream stream,
			byte version,
			TParam1 param1,
			TParam2 param2)
			where TData : class;

		/// <summary>
		/// Чтение сериализованных данных класса.
		/// </summary>
		/// <param name="reader">
		/// Ридер для чтения класса.
		/// </param>
		/// <typeparam name="TData">
		/// Тип класса.
		/// </typeparam>
		/// <returns>
		/// Класс.
		/// </returns>
		public TData ReadClass<TData>(IBinaryStreamReader<TData> reader)
			where TData : class
		{
			return ReadClass(reader.Read);
		}

		/// <summary>
		/// Чтение сериализованных данных класса.
		/// </summary>
		/// <param name="readMethod">
		/// Делегат для чтения класса.
		/// </param>
		/// <typeparam name="TData">
		/// Тип класса.
		/// </typeparam>
		/// <returns>
		/// Класс.
		/// </returns>
		public TData ReadClass<TData>(
			SerializationClassDelegate<TData> readMethod)
			where TData : class
		{
			// Format for a class: a presence flag, then a version byte passed to the read
			// delegate, then its fields; a false flag means null and nothing more follows.
			if (!_reader.ReadBoolean())
			{
				return null;
			}

			var version = _reader.ReadByte();

			return readMethod(this, version);
		}

		/// <summary>
		/// Чтение сериализованных данных класса при определенных параметрах
		/// </summary>
		/// <param name="param">
		/// Параметр, передаваемый в метод чтения
		/// </param>
		/// <param name="readMethod">
		/// Делегат для чтения класса.
		/// </param>
		/// <typeparam name="TData">
		/// Тип класса.
		/// </typeparam>
		/// <typeparam name="TParam">
		/// Тип параметра, передаваемого в метод чтения
		/// </typeparam>
		/// <returns>
		/// Класс.
		/// </returns>
		public TData ReadClass<TData, TParam>(TParam param,
			SerializationClassDelegate<TData, TParam> readMethod)
			where TData : class
		{
			if (!_reader.ReadBoolean())
			{
				return default(TData);
			}

			var version = _reader.ReadByte();

			return readMethod(this, version, param);
		}

		/// <summary>
		/// Чтение сериализованных данных класса при определенных параметрах
		/// </summary>
		/// <param name="readMethod">
		/// Делегат для чтения класса.
		/// </param>
		/// <param name="param1">
		/// 1-й параметр, передаваемый в метод чтения
		/// </param>
		/// <param name="param2">
		/// 2-й параметр, передаваемый в метод чтения
		/// </param>
		/// <typeparam name="TData">
		/// Тип класса.
		/// </typeparam>
		/// <typeparam name="TParam1">
		/// Тип первого параметра, передаваемого в метод чтения
		/// </typeparam>
		/// <typeparam name="TParam2">
		/// Тип второго параметра, передаваемого в метод чтения
		/// </typeparam>
		/// <returns>
		/// Класс.
		/// </returns>
		public TData ReadClass<TData, TParam1, TParam2>(TParam1 param1,
			TParam2 param2, SerializationClassDelegate<TData, TParam1, TParam2> readMethod)
			where TData : class
		{
			if (!_reader.ReadBoolean())
			{
				return default(TData);
			}

			var version = _reader.ReadByte();

			return readMethod(this, version, param1, param2);
		}

		/// <summary>
		/// Чтение сериализованных данных структуры.
		/// </summary>
		/// <param name="readMethod">
		/// Делегат для чтения структуры.
		/// </param>
		/// <typeparam name="TData">
		/// Тип структуры.
		/// </typeparam>
		/// <returns>
		/// Nullable структура.
		/// </returns>
		public TData? ReadNullable<TData>(
			SerializationStructDelegate<TData> readMethod)
			where TData : struct
		{
			// Structs use the same flag and version layout as classes.
			if (!_reader.ReadBoolean())
			{
				return null;
			}

			var version = _reader.ReadByte();

			return readMethod(this, version);
		}

		/// <summary>
		/// Чтение сериализованных данных структуры при определенных параметрах
		/// </summary>
		/// <param name="param">
		/// Параметр, передаваемый в метод чтения
		/// </param>
		/// <param name="readMethod">
		/// Делегат для чтения структуры.
		/// </param>
		/// <typeparam name="TData">
		/// Тип структуры.
		/// </typeparam>
		/// <typeparam name="TParam">
		/// Тип параметра, передаваемого в метод чтения
		/// </typeparam>
		/// <returns>
		/// Nullable структура.
		/// </returns>
		public TData? ReadNullable<TData, TParam>(TParam param,
			SerializationStructDelegate<TData, TParam> readMethod)
			where TData : struct
		{
			if (!_reader.ReadBoolean())
			{
				return null;
			}

			var version = _reader.ReadByte();

			return readMethod(this, version, param);
		}

		/// <summary>
		/// Чтение массива <see cref="int"/>
		/// </summary>
		/// <returns></returns>
		public IReadOnlyList<int> ReadInt32Collection()
		{
			var length = ReadLength();
			if (length == null)
			{
				return null;
			}
			var result = new int[length.Value];

			for (var i = 0; i < result.Length; i++)
			{
				result[i] = _reader.ReadInt32();
			}

			return result;
		}

		/// <summary>
		/// Чтение массива <see cref="double"/>
		/// </summary>
		/// <returns></returns>
		public IReadOnlyList<double> ReadDoubleCollection()
		{
			var length = ReadLength();
			if (length == null)
			{
				return null;
			}
			var result = new double[length.Value];

			for (var i = 0; i < result.Length; i++)
			{
				result[i] = _reader.ReadDouble();
			}

			return result;
		}

		/// <summary>
		/// Чтение массива <see cref="Guid"/>
		/// </summary>
		/// <returns></returns>
		public IReadOnlyList<Guid> ReadGuidCollection()
		{
			var length = ReadLength();
			if (length == null)
			{
				return null;
			}

			var result = new Guid[length.Value];

			for (var i = 0; i < result.Length; i++)
			{
				result[i] = ReadGuid();
			}

			return result;
		}

		/// <summary>
		/// Чтение массива <see cref="String"/>
		/// </summary>
		/// <returns></returns>
		public IReadOnlyList<string> ReadStringCollection()
		{
			var length = ReadLength();
			if (length == null)
			{
				return null;
			}

			var result = new string[length.Value];

			for (var i = 0; i < result.Length; i++)
			{
				result[i] = ReadString();
			}

			return result;
		}

		/// <summary>
		/// Чтение массива классов.
		/// </summary>
		/// <param name="readMethod">
		/// Метод для чтения класса.
		/// </param>
		/// <typeparam name="TData">
		/// Тип класса.
		/// </typeparam>
		/// <returns>
		/// Массив.
		/// </returns>
		public IReadOnlyList<TData> ReadCollection<TData>(
			SerializationClassDelegate<TData> readMethod)
			where TData : class
		{
			var length = ReadLength();
			if (length == null)
			{
				return null;
			}

			// One version byte covers the whole collection and is read before any element, even
			// when the length is zero.
			var version = _reader.ReadByte();

			var result = new TData[length.Value];

			for (var i = 0; i < result.Length; i++)
			{
				// Each class element has its own presence flag; absent elements stay null in the
				// result.
				if (_reader.ReadBoolean())
				{
					result[i] = readMethod(this, version);
				}
			}

			return result;
		}

		/// <summary>
		/// Чтение массива классов.
		/// </summary>
		/// <param name="param">
		/// Параметр, передаваемый в метод чтения
		/// </param>
		/// <param name="readMethod">
		/// Метод для чтения класса.
		/// </param>
		/// <typeparam name="TData">
		/// Тип класса.
		/// </typeparam>
		/// <typeparam name="TParam">
		/// Тип параметра, передаваемого в метод чтения
		/// </typeparam>
		/// <returns>
		/// Массив.
		/// </returns>
		public IReadOnlyList<TData> ReadCollection<TData, TParam>(TParam param, SerializationClassDelegate<TData, TParam> readMethod)
			where TData : class
		{
			var length = ReadLength();
			if (length == null)
			{
				return null;
			}

			var version = _reader.ReadByte();

			var result = new TData[length.Value];

			for (var i = 0; i < result.Length; i++)
			{
				if (_reader.ReadBoolean())
				{
					result[i] = readMethod(this, version, param);
				}
			}

			return result;
		}

		/// <summary>
		/// Чтение массива структур.
		/// </summary>
		/// <param name="readMethod">
		/// Метод для чтения структуры.
		/// </param>
		/// <typeparam name="TData">
		/// Тип структуры.
		/// </typeparam>
		/// <returns>
		/// Массив.
		/// </returns>
		public IReadOnlyList<TData> ReadCollection<TData>(
			SerializationStructDelegate<TData> readMethod)
			where TData : struct
		{
			var length = ReadLength();
			if (length == null)
			{
				return null;
			}

			var version = _reader.ReadByte();

			var result = new TData[length.Value];

			for (var i = 0; i < result.Length; i++)
			{
				// Struct elements have no per-element flag, unlike class elements.
				result[i] = readMethod(this, version);
			}

			return result;
		}

		/// <summary>
		/// Чтение массива структур с параметрами
		/// </summary>
		/// <param name="param">
		/// Параметр, передаваемый в метод чтения
		/// </param>
		/// <param name="readMethod">
		/// Метод для чтения структуры.
		/// </param>
		/// <typeparam name="TData">
		/// Тип структуры.
		/// </typeparam>
		/// <typeparam name="TParam">
		/// Тип параметра, передаваемого в метод чтения
		/// </typeparam>
		/// <returns>
		/// Массив.
		/// </returns>
		public IReadOnlyList<TData> ReadCollection<TData, TParam>(TParam param,
			SerializationStructDelegate<TData, TParam> readMethod)
			where TData : struct
		{
			var length = ReadLength();
			if (length == null)
			{
				return null;
			}

			var version = _reader.ReadByte();

			var result = new TData[length.Value];

			for (var i = 0; i < result.Length; i++)
			{
				result[i] = readMethod(this, version, param);
			}

			return result;
		}

		/// <summary>
		/// Чтение <see cref="byte"/>
		/// </summary>
		/// <returns></returns>
		public byte ReadByte()
		{
			return _reader.ReadByte();
		}

		/// <summary>
		/// Чтение Nullable&lt;<see cref="byte"/>&gt;
		/// </summary>
		/// <returns></returns>
		public byte? ReadNullableByte()
		{
			return _reader.ReadBoolean() ? _reader.ReadByte() : (byte?)null;
		}

		/// <summary>
		/// Чтение <see cref="sbyte"/>
		/// </summary>
		/// <returns></returns>
		public sbyte ReadSByte()
		{
			return _reader.ReadSByte();
		}

		/// <summary>
		/// Чтение Nullable&lt;<see cref="sbyte"/>&gt;
		/// </summary>
		/// <returns></returns>
		public sbyte? ReadNullableSByte()
		{
			return _reader.ReadBoolean() ? _reader.ReadSByte() : (sbyte?)null;
		}

		/// <summary>
		/// Чтение <see cref="short"/>
		/// </summary>
		/// <returns></returns>
		public short ReadInt16()
		{
			return _reader.ReadInt16();
		}

		/// <summary>
		/// Чтение Nullable&lt;<see cref="short"/>&gt;
		/// </summary>
		/// <returns></returns>
		public short? ReadNullableInt16()
		{
			return _reader.ReadBoolean() ? _reader.ReadInt16() : (short?)null;
		}

		/// <summary>
		/// Чтение <see cref="ushort"/>
		/// </summary>
		/// <returns></returns>
		public ushort ReadUInt16()
		{
			return _reader.ReadUInt16();
		}

		/// <summary>
		/// Чтение Nullable&lt;<see cref="ushort"/>&gt;
		/// </summary>
		/// <returns></returns>
		public ushort? ReadNullableUInt16()
		{
			return _reader.ReadBoolean() ? _reader.ReadUInt16() : (ushort?)null;
		}

		/// <summary>
		/// Чтение <see cref="int"/>
		/// </summary>
		/// <returns></returns>
		public int ReadInt32()
		{
			return _reader.ReadInt32();
		}

		/// <summary>
		/// Чтение Nullable&lt;<see cref="int"/>&gt;
		/// </summary>
		/// <returns></returns>
		public int? ReadNullableInt32()
		{
			return _reader.ReadBoolean() ? _reader.ReadInt32() : (int?)null;
		}

		/// <summary>
		/// Чтение <see cref="uint"/>
		/// </summary>
		/// <returns></returns>
		public uint ReadUInt32()
		{
			return _reader.ReadUInt32();
		}

		/// <summary>
		/// Чтение Nullable&lt;<see cref="uint"/>&gt;
		/// </summary>
		/// <returns></returns>
		public uint? ReadNullableUInt32()
		{
			return _reader.ReadBoolean() ? _reader.ReadUInt32() : (uint?)null;
		}

		/// <summary>
		/// Чтение <see cref="long"/>
		/// </summary>
		/// <returns></returns>
		public long ReadInt64()
		{
			return _reader.ReadInt64();
		}

		/// <summary>
		/// Чтение Nullable&lt;<see cref="long"/>&gt;
		/// </summary>
		/// <returns></returns>
		public long? ReadNullableInt64()
		{
			return _reader.ReadBoolean() ? _reader.ReadInt64() : (long?)null;
		}

		/// <summary>
		/// Чтение <see cref="ulong"/>
		/// </summary>
		/// <returns></returns>
		public ulong ReadUInt64()
		{
			return _reader.ReadUInt64();
		}

		/// <summary>
		/// Чтение Nullable&lt;<see cref="ulong"/>&gt;
		/// </summary>
		/// <returns></returns>
		public ulong? ReadNullableUInt64()
		{
			return _reader.ReadBoolean() ? _reader.ReadUInt64() : (ulong?)null;
		}

		/// <summary>
		/// Чтение <see cref="float"/>
		/// </summary>
		/// <returns></returns>
		public float ReadSingle()
		{
			return _reader.ReadSingle();
		}

		/// <summary>
		/// Чтение Nullable&lt;<see cref="float"/>&gt;
		/// </summary>
		/// <returns></returns>
		public float? ReadNullableSingle()
		{
			return _reader.ReadBoolean() ? _reader.ReadSingle() : (float?)null;
		}

		/// <summary>
		/// Чтение <see cref="double"/>
		/// </summary>
		/// <returns></returns>
		public double ReadDouble()
		{
			return _reader.ReadDouble();
		}

		/// <summary>
		/// Чтение Nullable&lt;<see cref="double"/>&gt;
		/// </summary>
		/// <returns></returns>
		public double? ReadNullableDouble()
		{
			return _reader.ReadBoolean() ? _reader.ReadDouble() : (double?)null;
		}

		/// <summary>
		/// Чтение <see cref="bool"/>
		/// </summary>
		/// <returns></returns>
		public bool ReadBool()
		{
			return _reader.ReadBoolean();
		}

		/// <summary>
		/// Чтение Nullable&lt;<see cref="bool"/>&gt;
		/// </summary>
		/// <returns></returns>
		public bool? ReadNullableBool()
		{
			// This uses one byte, not a flag plus value: 0 is null, 1 is true, any other value is
			// false.
			var result = _reader.ReadByte();
			return result == 0 ? null : (bool?)(result == 1);
		}

		/// <summary>
		/// Чтение <see cref="char"/>
		/// </summary>
		/// <returns></returns>
		public char ReadChart()
		{
			return _reader.ReadChar();
		}

		/// <summary>
		/// Чтение Nullable&lt;<see cref="char"/>&gt;
		/// </summary>
		/// <returns></returns>
		public char? ReadNullableChart()
		{
			return _reader.ReadBoolean() ? _reader.ReadChar() : (char?)null;
		}

		/// <summary>
		/// Чтение <see cref="DateTime"/>
		/// </summary>
		/// <returns></returns>
		public DateTime ReadDateTime()
		{
			// The value is read as ticks; the kind is always Unspecified, since it is not stored.
			return new DateTime(_reader.ReadInt64());
		}

		/// <summary>
		/// Чтение Nullable&lt;<see cref="DateTime"/>&gt;
		/// </summary>
		/// <returns></returns>
		public DateTime? ReadNullableDateTime()
		{
			return _reader.ReadBoolean() ? new DateTime(_reader.ReadInt64()) : (DateTime?)null;
		}

		/// <summary>
		/// Чтение <see cref="TimeSpan"/>
		/// </summary>
		/// <returns></returns>
		public TimeSpan ReadTimeSpan()
		{
			return new TimeSpan(_reader.ReadInt64());
		}

		/// <summary>
		/// Чтение <see cref="TimeSpan"/>
		/// </summary>
		/// <returns></returns>
		public TimeSpan? ReadNullableTimeSpan()
		{
			return _reader.ReadBoolean() ? new TimeSpan(_reader.ReadInt64()) : (TimeSpan?)null;
		}

		/// <summary>
		/// Чтение <see cref="Guid"/>
		/// </summary>
		/// <returns></returns>
		public Guid ReadGuid()
		{
			// Reads exactly as many bytes as a Guid holds; too few at end of stream make the
			// constructor throw.
			return new Guid(_reader.ReadBytes(Guid.Empty.ToByteArray().Length));
		}

		/// <summary>
		/// Чтение Nullable&lt;<see cref="Guid"/>&gt;
		/// </summary>
		/// <returns></returns>
		public Guid? ReadNullableGuid()
		{
			return _reader.ReadBoolean() ? new Guid(_reader.ReadBytes(Guid.Empty.ToByteArray().Length)) : (Guid?)null;
		}

		/// <summary>
		/// Чтение массива байтов.
		/// </summary>
		/// <returns>
		/// Массив байтов.
		/// </returns>
		public byte[] ReadBytes()
		{
			var length = ReadLength();
			if (length == null)
			{
				return null;
			}

			// Zero length skips the reader and returns a new empty array, distinct from null.
			if (length.Value == 0)
			{
				return new byte[0];
			}

			var result = _reader.ReadBytes(length.Value);

			return result;
		}

		/// <summary>
		/// Чтение строки.
		/// </summary>
		/// <returns>
		/// Строка.
		/// </returns>
		public string ReadString()
		{
			var bytes = ReadBytes();

			if (bytes == null)
			{
				return null;
			}

			if (bytes.Length == 0)
			{
				return string.Empty;
			}

			// Strings are UTF-8 bytes behind a length prefix, so null and empty remain distinct.
			return Encoding.UTF8.GetString(bytes, 0, bytes.Length);
		}

		/// <summary>
		/// Чтение длины последующих данных
		/// </summary>
		/// <returns>
		/// Длина данных.
		/// </returns>
		public int? ReadLength()
		{
			// Length prefix: 255 means null, 253 is followed by a UInt16 length, 254 by an Int32
			// length, and any other value is the length itself, so 0..252 take one byte.
			var value = _reader.ReadByte();

			if (value == 255)
			{
				return null;
			}

			int length;
			if (value == 253)
			{
				length = _reader.ReadUInt16();
			}
			else if (value == 254)
			{
				length = _reader.ReadInt32();
			}
			else
			{
				length = value;
			}

			// A length greater than the bytes left, or negative, is rejected before any
			// allocation; callers reading fixed-size elements can still hit the end of stream,
			// since the check counts bytes, not elements.
			if (length < 0 || length > _memoryStream.Length - _memoryStream.Position)
			{
				throw new InvalidDataException("Некорректная длина данных");
			}

			return length;
		}

		/// <summary>
		/// Десериализует контейнер с свойствами объекта передачи с сервера.
		/// </summary>
		/// <returns>
		/// Контейнер с свойствами.
		/// </returns>
		public PropertyContainer ReadProperties()
		{
			var propNum = ReadLength();
			if (propNum == null)
			{
				return null;
			}

			// Each property is a name string followed by a value string.
			var dict = new Dictionary<string, string>(propNum.Value);

			for (var i = 0; i < propNum; i++)
			{
				string name, value;
				name = ReadString();
				value = ReadString();
				// Pairs with a null name or value are skipped; a repeated name keeps the last
				// value.
				if (name != null && value != null)
				{
					dict[name] = value;
				}
			}

			return new PropertyContainer(dict);
		}
		#endregion
		#region IDisposable
		/// <summary>
		/// Освобождает все ресурсы, занятые ридером
		/// </summary>
		public void Dispose()
		{
			// The reader is disposed before the stream it wraps.
			_reader.Dispose();
			_memoryStream.Dispose();
		}
		#endregion
	}
}
