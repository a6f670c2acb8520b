using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace Scout.Platform.Library.BinarySerialization
{
	/// <summary>
	/// Бинарный сериализатор.
	/// </summary>
	public static class BinarySerializer
	{
		/// <summary>
		/// Бинарно сериализует класс.
		/// </summary>
		/// <param name="writer">
		/// Объект, реализующий <see cref="IBinaryStreamWriter{TData}"/>.
		/// </param>
		/// <param name="data">
		/// Сериализуемый класс.
		/// </param>
		/// <param name="dataCapacity">
		/// Начальный размер буфера.
		/// </param>
		/// <typeparam name="TData">
		/// Тип класса.
		/// </typeparam>
		/// <returns>
		/// Сериализованный класс.
		/// </returns>
		public static byte[] Serialize<TData>(IBinaryStreamWriter<TData> writer, TData data, int? dataCapacity = null)
			where TData : class
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}

			// Every failure comes out as SerializationException; an existing one is rethrown
			// unwrapped so it is not nested.
			try
			{
				using (var bws = new BinaryWriteStream(dataCapacity))
				{
					bws.WriteClass(data, writer);
					return bws.ToByteArray();
				}
			}
			catch (SerializationException)
			{
				throw;
			}
			catch (Exception ex)
			{
				throw new SerializationException("Ошибка сериализации", ex);
			}
		}

		/// <summary>
		/// Бинарно сериализует класс в строку.
		/// </summary>
		/// <param name="writer">
		/// Объект, реализующий <see cref="IBinaryStreamWriter{TData}"/>.
		/// </param>
		/// <param name="data">
		/// Сериализуемый класс.
		/// </param>
		/// <param name="dataCapacity">
		/// Начальный размер буфера.
		/// </param>
		/// <typeparam name="TData">
		/// Тип класса.
		/// </typeparam>
		/// <returns>
		/// Сериализованный класс.
		/// </returns>
		public static string SerializeString<TData>(IBinaryStreamWriter<TData> writer, TData data, int? dataCapacity = null)
			where TData : class
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}

			// The result is Base64 of the same bytes Serialize returns.
			var bytes = Serialize(writer, data, dataCapacity);
			return Convert.ToBase64String(bytes);
		}

		/// <summary>
		/// Бинарно десериализует класс.
		/// </summary>
		/// <param name="reader">
		/// Ридер, реализующий <see cref="IBinaryStreamReader{TResult}"/>.
		/// </param>
		/// <param name="data">
		/// Сериализованный класс.
		/// </param>
		/// <typeparam name="TData">
		/// Тип класса.
		/// </typeparam>
		/// <returns>
		/// Десериализованный класс.
		/// </returns>
		public static TData Deserialize<TData>(IBinaryStreamReader<TData> reader, byte[] data)
			where TData : class
		{
			if (reader == null)
			{
				throw new ArgumentNullException("reader");
			}

			try
			{
				// Null data becomes an empty buffer, so reading fails and is reported as
				// SerializationException.
				using (var brs = new BinaryReadStream(data))
				{
					return brs.ReadClass(reader.Read);
				}
			}
			catch (SerializationException)
			{
				throw;
			}
			catch (Exception ex)
			{
				throw new SerializationException("Ошибка сериализации", ex);
			}
		}

		/// <summary>
		/// Бинарно десериализует класс с 1 дополнительным параметром
		/// </summary>
		/// <param name="reader">
		/// Ридер
		/// </param>
		/// <param name="data">
		/// Данные
		/// </param>
		/// <param name="param1">
		/// Параметр
		/// </param>
		/// <typeparam name="TData">
		/// Тип выходного параметра
		/// </typeparam>
		/// <typeparam name="TParam1">
		/// Тип входного параметра
		/// </typeparam>
		/// <returns>
		/// Десериализованный класс
		/// </returns>
		public static TData Deserialize<TData, TParam1>(IBinaryStreamReader<TData, TParam1> reader, byte[] data, TParam1 param1)
			where TData : class
		{
			if (reader == null)
			{
				throw new ArgumentNullException("reader");
			}

			try
			{
				using (var brs = new BinaryReadStream(data))
				{
					return brs.ReadClass(param1, reader.Read);
				}
			}
			catch (SerializationException)
			{
				throw;
			}
			catch (Exception ex)
			{
				throw new SerializationException("Ошибка сериализации", ex);
			}
		}

		/// <summary>
		/// Бинарно десериализует класс с 2 дополнительными параметрами
		/// </summary>
		/// <param name="reader">
		/// Ридер
		/// </param>
		/// <param name="data">
		/// Данные
		/// </param>
		/// <param name="param1">
		/// Параметр
		/// </param>
		/// <param name="param2">
		/// Параметр
		/// </param>
		/// <typeparam name="TData">
		/// Тип выходного параметра
		/// </typeparam>
		/// <typeparam name="TParam1">
		/// Тип первого входного параметра
		/// </typeparam>
		/// <typeparam name="TParam2">
		/// Тип второго входного параметра
		/// </typeparam>
		/// <returns>
		/// Десериализованный класс
		/// </returns>
		public static TData Deserialize<TData, TParam1, TParam2>(IBinaryStreamReader<TData, TParam1, TParam2> reader, byte[] data,
			TParam1 param1,
			TParam2 param2)
			where TData : class
		{
			if (reader == null)
			{
				throw new ArgumentNullException("reader");
			}

			try
			{
				using (var brs = new BinaryReadStream(data))
				{
					return brs.ReadClass(param1, param2, reader.Read);
				}
			}
			catch (SerializationException)
			{
				throw;
			}
			catch (Exception ex)
			{
				throw new SerializationException("Ошибка сериализации", ex);
			}
		}

		/// <summary>
		/// Бинарно десериализует класс.
		/// </summary>
		/// <param name="reader">
		/// Ридер, реализующий <see cref="IBinaryStreamReader{TResult}"/>.
		/// </param>
		/// <param name="data">
		/// Строка, содержащая сериализованный класс.
		/// </param>
		/// <typeparam name="TData">
		/// Тип класса.
		/// </typeparam>
		/// <returns>
		/// Десериализованный класс.
		/// </returns>
		public static TData DeserializeString<TData>(IBinaryStreamReader<TData> reader, string data)
			where TData : class
		{
			if (reader == null)
			{
				throw new ArgumentNullException("reader");
			}

			// Invalid Base64 throws FormatException here, outside the wrapping done by
			// Deserialize.
			var bytes = data != null ? Convert.FromBase64String(data) : null;
			return Deserialize(reader, bytes);
		}

		/// <summary>
		/// Метод выполняет бинарную сериализацию объекта свойств <see cref="PropertyContainer"/>.
		/// </summary>
		/// <param name="data">Объект свойств для сериализации.</param>
		/// <returns>Результат бинарной сериализации.</returns>
		[SuppressMessage("ReSharper", "ObjectCreationAsStatement")]
		public static byte[] SerializeProperties(PropertyContainer data)
		{
			try
			{
				// The buffer size is estimated at 20 bytes per property; it affects only the
				// initial allocation.
				using (var bws = new BinaryWriteStream(data == null ? (int?)null : data.Count * 20))
				{
					bws.WriteProperties(data);
					return bws.ToByteArray();
				}
			}
			catch (SerializationException)
			{
				throw;
			}
			catch (Exception ex)
			{
				throw new SerializationException("Ошибка сериализации", ex);
			}
		}

		/// <summary>
		/// Десериализует объект свойств объекта передачи с сервера.
		/// </summary>
		/// <param name="data">
		/// Массив, содержащий данные объекта свойств.
		/// </param>
		/// <returns>
		/// Контейнер с свойствами.
		/// </returns>
		[SuppressMessage("ReSharper", "ObjectCreationAsStatement")]
		public static PropertyContainer DeserializeProperties(byte[] data)
		{
			try
			{
				using (var brs = new BinaryReadStream(data))
				{
					// A length prefix of 255 yields a null container rather than an exception.
					return brs.ReadProperties();
				}
			}
			catch (SerializationException)
			{
				throw;
			}
			catch (Exception ex)
			{
				throw new SerializationException("Ошибка сериализации", ex);
			}
		}
	}
}
