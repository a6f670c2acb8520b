using System;
using System.Collections;
using System.Collections.Generic;

namespace Scout.Platform.Library.Collections
{
	/// <summary>
	/// Множество только для чтения
	/// </summary>
	/// <typeparam name="T">Тип параметра</typeparam>
	public class ReadOnlySet<T> : IReadOnlySet<T>
	{
		private readonly HashSet<T> _set;

		/// <summary>
		/// Конструктор
		/// </summary>
		public ReadOnlySet(IEnumerable<T> items = null)
		{
			// Items are copied into a new HashSet, so duplicates collapse and later changes to the
			// source are not seen.
			var enumerable = items ?? new T[0];

			_set = new HashSet<T>(enumerable);
		}

		/// <summary>
		/// Конструктор, оборачивает переданное множество
		/// </summary>
		/// <param name="set">Оборачиваемое множество</param>
		public ReadOnlySet(HashSet<T> set)
		{
			// This overload wraps the given set without copying, so changes to it remain visible;
			// the implicit conversion below uses it too.
			_set = set ?? new HashSet<T>();
		}

		/// <summary>
		/// Признак, что элемент содержится в множестве
		/// </summary>
		/// <param name="item">Элемент</param>
		/// <returns>Содержится элемент или нет</returns>
		public bool Contains(T item)
		{
			return _set.Contains(item);
		}

		/// <summary>
		/// Количество элементов в множестве
		/// </summary>
		public int Count { get { return _set.Count; } }

		/// <summary>
		/// Возвращает энумератор
		/// </summary>
		public IEnumerator<T> GetEnumerator()
		{
			return _set.GetEnumerator();
		}

		/// <summary>
		/// Возвращает энумератор
		/// </summary>
		IEnumerator IEnumerable.GetEnumerator()
		{
			return _set.GetEnumerator();
		}

		/// <summary>
		/// Неявный кастинг HashSet в ReadOnlySet
		/// </summary>
		/// <param name="hashSet">Исходное множество</param>
		public static implicit operator ReadOnlySet<T>(HashSet<T> hashSet)
		{
			return new ReadOnlySet<T>(hashSet);
		}
	}
}
