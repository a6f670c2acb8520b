using System;
using System.Collections;
using System.Collections.Generic;

namespace Scout.Platform.Library
{
	/// <summary>
	/// Неизменяемая коллекция строковых свойств объекта передачи
	/// </summary>
	public sealed class PropertyContainer : IReadOnlyDictionary<string, string>
	{
		/// <summary>
		/// Свойства контейнера
		/// </summary>
		private readonly IReadOnlyDictionary<string, string> _properties;

		/// <summary>
		/// Редактор, через который читаются типизированные значения
		/// </summary>
		private PropertyContainerEditor _reader;

		#region Constructors
		/// <summary>
		/// Конструктор создает контейнер над переданными свойствами
		/// </summary>
		/// <param name="properties">
		/// Свойства; null дает пустой контейнер
		/// </param>
		public PropertyContainer(IReadOnlyDictionary<string, string> properties = null)
		{
			// The source is kept, not copied: callers hand over their own dictionary
			// (PropertyContainerEditor.ToContainer copies before it calls here).
			_properties = properties ?? new Dictionary<string, string>(0);
		}
		#endregion
		#region IReadOnlyDictionary
		public int Count => _properties.Count;

		public string this[string key] => _properties[key];

		public IEnumerable<string> Keys => _properties.Keys;

		public IEnumerable<string> Values => _properties.Values;

		public bool ContainsKey(string key) => _properties.ContainsKey(key);

		public bool TryGetValue(string key, out string value) => _properties.TryGetValue(key, out value);

		public IEnumerator<KeyValuePair<string, string>> GetEnumerator() => _properties.GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
		#endregion
		#region Methods
		/// <summary>
		/// Метод создает редактор над копией свойств контейнера
		/// </summary>
		public PropertyContainerEditor ToEditor() => new PropertyContainerEditor(_properties);

		// Typed reads parse the text the same way PropertyContainerEditor does; the container never
		// changes, so one editor copy serves every read.
		private PropertyContainerEditor Reader => _reader ?? (_reader = ToEditor());

		public string GetString(string propertyName) => Reader.GetString(propertyName);

		public int? GetInt32(string propertyName) => Reader.GetInt32(propertyName);

		public byte? GetByte(string propertyName) => Reader.GetByte(propertyName);

		public bool? GetBoolean(string propertyName) => Reader.GetBoolean(propertyName);

		public DateTime? GetDateTimeUtc(string propertyName) => Reader.GetDateTimeUtc(propertyName);

		public double? GetDouble(string propertyName) => Reader.GetDouble(propertyName);

		public TimeSpan? GetTimeSpan(string propertyName) => Reader.GetTimeSpan(propertyName);

		public Guid? GetGuid(string propertyName) => Reader.GetGuid(propertyName);

		public PropertyContainer GetNestedProperties(string propertyName) => Reader.GetNestedProperties(propertyName);
		#endregion
	}
}
