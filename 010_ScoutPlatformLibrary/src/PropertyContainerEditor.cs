using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Text;
using System.Xml;
using Scout.Platform.Library.BinarySerialization;

namespace Scout.Platform.Library
{
	/// <summary>
	/// Редактор для чтения и изменения свойств объекта передачи
	/// </summary>
	public sealed class PropertyContainerEditor
	{
		/// <summary>
		/// Коллекция свойств, редактируемая редактором
		/// </summary>
		private readonly Dictionary<string, string> _properties;

		/// <summary>
		/// Формат представления дробных чисел
		/// </summary>
		private const string DoubleFormat = "F";

		/// <summary>
		/// Максимальная точность для дробных чисел
		/// </summary>
		private const ushort MaxDecimalDigits = 10;

		#region Constructors
		/// <summary>
		/// Конструктор создает коллекцию свойств на основе переданной
		/// </summary>
		/// <param name="properties">
		/// Коллекция свойств, которую необходимо редактировать
		/// </param>
		public PropertyContainerEditor(IReadOnlyDictionary<string, string> properties = null)
		{
			// A null source gives an empty editable set rather than an error.
			if (properties == null)
			{
				_properties = new Dictionary<string, string>();
			}
			else
			{
				// The source is copied, so edits never reach the caller's dictionary; entries with
				// a null key are dropped because Dictionary cannot hold them.
				var result = new Dictionary<string, string>(properties.Count);
				foreach (var pair in properties)
				{
					if (pair.Key != null)
					{
						result[pair.Key] = pair.Value;
					}
				}
				_properties = result;
			}
		}
		#endregion
		#region Methods
		/// <summary>
		/// Метод возвращает свойства, отредактированные редактором
		/// </summary>
		/// <returns>
		/// Свойства, отредактированные редактором
		/// </returns>
		public PropertyContainer ToContainer()
		{
			// The container gets its own copy, so later edits through this editor do not change
			// containers already returned.
			return new PropertyContainer(new Dictionary<string, string>(_properties));
		}

		/// <summary>
		/// Возвращает свойство с кодом
		/// </summary>
		/// <param name="propertyName">
		/// Код свойства
		/// </param>
		/// <returns>
		/// Свойство с кодом
		/// </returns>
		public string GetString(string propertyName)
		{
			string value;
			// A missing key and a key stored with a null value both read as null.
			return _properties.TryGetValue(propertyName, out value) ? value : null;
		}

		/// <summary>
		/// Записывает свойство с в набор по коду
		/// </summary>
		/// <param name="propertyName">
		/// Код свойства
		/// </param>
		/// <param name="value">
		/// Значение свойства
		/// </param>
		public void SetString(string propertyName, string value)
		{
			// A null name is silently ignored instead of throwing from the dictionary.
			if (propertyName == null)
			{
				return;
			}

			// Storing null keeps the key present with a null value; it does not remove the key.
			_properties[propertyName] = value;
		}
		/// <summary>
		/// Чтение <see cref="int"/>
		/// </summary>
		/// <param name="propertyName">
		/// имя
		/// </param>
		/// <returns>
		/// значение
		/// </returns>
		public int? GetInt32(string propertyName)
		{
			var value = GetString(propertyName);

			int result;
			// NumberStyles.Any accepts thousands separators, a currency sign and exponent
			// notation, so text like "1,000" parses as 1000; text out of range gives null.
			return value != null && int.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out result)
				? result
				: default(int?);
		}

		/// <summary>
		/// Запись <see cref="int"/>
		/// </summary>
		/// <param name="propertyName">
		/// имя
		/// </param>
		/// <param name="value">
		/// значение
		/// </param>
		public void SetInt32(string propertyName, int? value)
		{
			// Writing null stores a null value under the key; every setter below that passes null
			// behaves the same way.
			SetString(propertyName, value.HasValue ? value.Value.ToString(CultureInfo.InvariantCulture) : null);
		}
		/// <summary>
		/// Чтение <see cref="byte"/>
		/// </summary>
		/// <param name="propertyName">
		/// имя
		/// </param>
		/// <returns>
		/// значение
		/// </returns>
		public byte? GetByte(string propertyName)
		{
			var value = GetString(propertyName);

			byte result;
			// Values outside 0..255 fail to parse and read as null.
			return value != null && byte.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out result)
				? result
				: default(byte?);
		}

		/// <summary>
		/// Запись <see cref="byte"/>
		/// </summary>
		/// <param name="propertyName">
		/// имя
		/// </param>
		/// <param name="value">
		/// значение
		/// </param>
		public void SetByte(string propertyName, byte? value)
		{
			SetString(propertyName, value.HasValue ? value.GetValueOrDefault().ToString(CultureInfo.InvariantCulture) : null);
		}

		/// <summary>
		/// Чтение <see cref="bool"/>
		/// </summary>
		/// <param name="propertyName">
		/// имя
		/// </param>
		/// <returns>
		/// значение
		/// </returns>
		public bool? GetBoolean(string propertyName)
		{
			var value = GetString(propertyName);

			bool result;
			// bool.TryParse accepts "True"/"False" in any case; "1" or "0" read as null.
			return value != null && bool.TryParse(value, out result) ? result : default(bool?);
		}

		/// <summary>
		/// Запись <see cref="bool"/>
		/// </summary>
		/// <param name="propertyName">
		/// имя
		/// </param>
		/// <param name="value">
		/// значение
		/// </param>
		public void SetBoolean(string propertyName, bool? value)
		{
			// Written as "True" or "False", which GetBoolean reads back.
			SetString(propertyName, value.HasValue ? value.GetValueOrDefault().ToString(CultureInfo.InvariantCulture) : null);
		}

		/// <summary>
		/// Чтение <see cref="DateTime"/>
		/// </summary>
		/// <param name="propertyName">
		/// имя
		/// </param>
		/// <returns>
		/// результат
		/// </returns>
		public DateTime? GetDateTimeUtc(string propertyName)
		{
			var value = GetString(propertyName);

			DateTime result;
			// The text has no zone, so the kind is set to Utc after parsing; the writer must have
			// stored a UTC time for this to hold.
			return value != null && DateTime.TryParseExact(value, "dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out result)
				? DateTime.SpecifyKind(result, DateTimeKind.Utc)
				: default(DateTime?);
		}

		/// <summary>
		/// Запись <see cref="DateTime"/>
		/// </summary>
		/// <param name="propertyName">
		/// имя
		/// </param>
		/// <param name="value">
		/// значение
		/// </param>
		public void SetDateTimeUtc(string propertyName, DateTime? value)
		{
			// The value is formatted as is, with no conversion to UTC, and sub-second parts are
			// lost: 12:30:45.900 is stored as "12:30:45".
			SetString(propertyName, value.HasValue ? value.GetValueOrDefault().ToString("dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture) : null);
		}

		/// <summary>
		/// Чтение <see cref="DateTime"/>
		/// </summary>
		/// <param name="propertyName">
		/// имя
		/// </param>
		/// <returns>
		/// результат
		/// </returns>
		public DateTime? GetDateTimeLocal(string propertyName)
		{
			var value = GetString(propertyName);

			DateTime result;
			// Same text format as the UTC pair; only the kind assigned on read differs.
			return value != null && DateTime.TryParseExact(value, "dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out result)
				? DateTime.SpecifyKind(result, DateTimeKind.Local)
				: default(DateTime?);
		}

		/// <summary>
		/// Запись <see cref="DateTime"/>
		/// </summary>
		/// <param name="propertyName">
		/// имя
		/// </param>
		/// <param name="value">
		/// значение
		/// </param>
		public void SetDateTimeLocal(string propertyName, DateTime? value)
		{
			// The kind of the input is not checked; a UTC value is stored with its UTC clock time.
			SetString(propertyName, value.HasValue ? value.GetValueOrDefault().ToString("dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture) : null);
		}

		/// <summary>
		/// Запись <see cref="double"/>
		/// </summary>
		/// <param name="propertyName">
		/// имя
		/// </param>
		/// <param name="value">
		/// значение
		/// </param>
		/// <param name="decimalDigits">
		/// знаки после запятой
		/// </param>
		public void SetDouble(string propertyName, double? value, ushort decimalDigits)
		{
			// Precision is capped at MaxDecimalDigits, so a request for 15 digits writes 10.
			if (decimalDigits > MaxDecimalDigits)
			{
				decimalDigits = MaxDecimalDigits;
			}

			// Builds a fixed-point format such as "F3", so 2.5 with 3 digits is stored as "2.500"
			// and rounding happens here.
			var format = DoubleFormat + decimalDigits;
			SetString(propertyName, value.HasValue ? value.GetValueOrDefault().ToString(format, CultureInfo.InvariantCulture) : null);
		}

		/// <summary>
		/// Чтение <see cref="double"/>
		/// </summary>
		/// <param name="propertyName">
		/// ключ
		/// </param>
		/// <returns>
		/// значение
		/// </returns>
		public double? GetDouble(string propertyName)
		{
			double result;
			// A missing key passes null to TryParse, which returns false, so no separate null
			// check is needed.
			return double.TryParse(GetString(propertyName), NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : default(double?);
		}

		/// <summary>
		/// Запись <see cref="TimeSpan"/>
		/// </summary>
		/// <param name="propertyName">
		/// имя
		/// </param>
		/// <param name="value">
		/// значение
		/// </param>
		public void SetTimeSpan(string propertyName, TimeSpan? value)
		{
			// Unlike other setters, a null value leaves any existing entry untouched instead of
			// storing null.
			if (!value.HasValue)
			{
				return;
			}

			try
			{
				// Stored as an ISO 8601 duration, for example 90 minutes becomes "PT1H30M".
				var str = XmlConvert.ToString(value.Value);
				SetString(propertyName, str);
			}
			catch (Exception) { } // ignore invalid timespan input
		}

		/// <summary>
		/// Чтение <see cref="TimeSpan"/>
		/// </summary>
		/// <param name="propertyName">
		/// имя
		/// </param>
		/// <returns>
		/// значение
		/// </returns>
		public TimeSpan? GetTimeSpan(string propertyName)
		{
			var value = GetString(propertyName);
			// An empty string reads as null rather than raising a parse error.
			if (string.IsNullOrEmpty(value))
			{
				return default(TimeSpan?);
			}

			try
			{
				return XmlConvert.ToTimeSpan(value);
			}
			catch (Exception) // ignore invalid timespan input
			{
				return default(TimeSpan?);
			}
		}

		/// <summary>
		/// Чтение коллекции <see cref="int"/>
		/// </summary>
		/// <param name="propertyName">
		/// имя
		/// </param>
		/// <returns>
		/// результат
		/// </returns>
		public IReadOnlyList<int> GetInt32Collection(string propertyName)
		{
			var str = GetString(propertyName);
			if (str == null)
			{
				return null;
			}

			// Entries are split on ';' and each is trimmed; unparsable entries are skipped, so "1;
			// x;3" gives [1, 3] and an empty string gives an empty list, not null.
			str = str.Trim();

			var strValues = str.Split(';');
			var result = new List<int>();

			foreach (var strValue in strValues)
			{
				int value;
				if (strValue != null && int.TryParse(strValue.Trim(), NumberStyles.Any, CultureInfo.InvariantCulture, out value))
				{
					result.Add(value);
				}
			}

			return result;
		}

		/// <summary>
		/// Запись коллекции <see cref="int"/>
		/// </summary>
		/// <param name="propertyName">
		/// имя
		/// </param>
		/// <param name="value">
		/// значение
		/// </param>
		public void SetInt32Collection(string propertyName, IReadOnlyCollection<int> value)
		{
			if (value == null)
			{
				SetString(propertyName, null);
				return;
			}

			// Initial capacity assumes about six characters per number; it only sizes the buffer.
			var builder = new StringBuilder(value.Count * 6);

			var index = 0;
			foreach (var thisValue in value)
			{
				builder.Append(thisValue.ToString(CultureInfo.InvariantCulture));
				// The separator goes between items only, so [1, 2, 3] becomes "1;2;3" with no
				// trailing ';'.
				if (index < value.Count - 1)
				{
					builder.Append(';');
				}

				index++;
			}

			SetString(propertyName, builder.ToString());
		}
		/// <summary>
		/// Чтение массива <see cref="byte"/>
		/// </summary>
		/// <param name="propertyName">
		/// имя
		/// </param>
		/// <returns>
		/// значение
		/// </returns>
		public byte[] GetBytes(string propertyName)
		{
			var value = GetString(propertyName);
			if (value == null)
			{
				return null;
			}

			try
			{
				// Stored bytes are Base64 text; text that is not valid Base64 reads as null.
				return Convert.FromBase64String(value);
			}
			catch (Exception) // ignore invalid base64 input
			{
				return null;
			}
		}

		/// <summary>
		/// Запись массива <see cref="byte"/>
		/// </summary>
		/// <param name="propertyName">
		/// имя
		/// </param>
		/// <param name="value">
		/// значение
		/// </param>
		public void SetBytes(string propertyName, byte[] value)
		{
			if (value == null)
			{
				SetString(propertyName, null);
				return;
			}

			// An empty array is stored as an empty string and reads back as an empty array.
			SetString(propertyName, Convert.ToBase64String(value));
		}

		/// <summary>
		/// Чтение <see cref="Guid"/>
		/// </summary>
		/// <param name="propertyName">
		/// имя
		/// </param>
		/// <returns>
		/// значение
		/// </returns>
		public Guid? GetGuid(string propertyName)
		{
			var value = GetString(propertyName);

			Guid result;
			return value != null && Guid.TryParse(value, out result) ? result : default(Guid?);
		}

		/// <summary>
		/// Запись <see cref="Guid"/>
		/// </summary>
		/// <param name="propertyName">
		/// имя
		/// </param>
		/// <param name="value">
		/// значение
		/// </param>
		public void SetGuid(string propertyName, Guid? value)
		{
			SetString(propertyName, value.HasValue ? value.GetValueOrDefault().ToString() : null);
		}

		/// <summary>
		/// Чтение вложенной коллекции свойств
		/// </summary>
		/// <param name="propertyName">
		/// имя
		/// </param>
		/// <returns>
		/// результат
		/// </returns>
		public PropertyContainer GetNestedProperties(string propertyName)
		{
			// Nested sets are stored as Base64 of the binary property format written by
			// SetNestedProperties.
			var serializedProperties = GetBytes(propertyName);
			if (serializedProperties == null)
			{
				return null;
			}

			try
			{
				using (var stream = new BinaryReadStream(serializedProperties))
				{
					// Any decoding failure, including a bad length, yields null instead of an
					// exception.
					return stream.ReadProperties();
				}
			}
			catch (Exception)
			{
				// ignore invalid serialized binary
				return null;
			}
		}

		/// <summary>
		/// Запись вложенной коллекции свойств
		/// </summary>
		/// <param name="propertyName">
		/// имя
		/// </param>
		/// <param name="properties">
		/// значение
		/// </param>
		[SuppressMessage("ReSharper", "ObjectCreationAsStatement")]
		public void SetNestedProperties(string propertyName, PropertyContainer properties)
		{
			if (propertyName == null)
			{
				return;
			}

			// No initial capacity is given, so the stream picks its own default buffer size.
			using (var stream = new BinaryWriteStream(default(int?)))
			{
				// A null container is passed through; what is written for it depends on
				// WriteProperties.
				stream.WriteProperties(properties);
				var bytes = stream.ToByteArray();

				SetBytes(propertyName, bytes);
			}
		}

		/// <summary>
		/// Метод вливает переданные контейнеры в формируемый редактором набор свойств
		/// </summary>
		/// <param name="containers">
		/// Контейнеры, которые необходимо объединить
		/// </param>
		public void Merge(params PropertyContainer[] containers)
		{
			// Later containers overwrite keys from earlier ones and from the current set.
			if (containers == null)
			{
				return;
			}
			foreach (var container in containers)
			{
				// A null entry is skipped; containers after it are still applied.
				if (container == null)
				{
					continue;
				}
				foreach (var property in container)
				{
					_properties[property.Key] = property.Value;
				}
			}
		}
		#endregion
	}
}
