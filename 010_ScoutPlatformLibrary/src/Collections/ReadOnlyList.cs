using System.Collections;
using System.Collections.Generic;
using System;

namespace Scout.Platform.Library.Collections
{
	/// <summary>
	/// Список только для чтения.
	/// </summary>
	/// <typeparam name="T">
	/// Тип хранимого объекта 
	/// </typeparam>
	public class ReadOnlyList<T> : IReadOnlyList<T>, IList<T>
	{
		/// <summary>
		/// Исходный список
		/// </summary>
		private readonly IList<T> _list;

		/// <summary>
		/// Конструктор 
		/// </summary>
		public ReadOnlyList() : this(new T[0])
		{
		}

		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="list">Исходный список</param>
		public ReadOnlyList(IList<T> list)
		{
			// A null source is rejected here, so every member can use the list without checks.
			if (list == null)
				throw new ArgumentNullException("list");

			_list = list;
		}

		#region IReadOnlyCollection<T>

		/// <summary>
		/// Получиь количество элементов списка
		/// </summary>
		public int Count
		{
			get { return _list.Count; }
		}

		/// <summary>
		/// Получить элементы списка в виде массива
		/// </summary>
		/// <returns>Массив элементов</returns>
		public T[] ToArray()
		{
			// When the source is an array, that same array is returned, so writes to the result
			// change the wrapped data.
			if (_list is T[])
				return (T[])_list;

			// A List source is copied, so the result is independent of it.
			var list = _list as List<T>;
			if (list != null)
				return list.ToArray();

			var result = new T[_list.Count];
			int index = 0;
			foreach (var item in _list)
			{
				result[index++] = item;
			}

			return result;
		}

		#endregion
		#region IReadOnlyList<T>

		/// <summary>
		/// Получить данные по индексу	
		/// </summary>
		public T this[int index]
		{
			get { return _list[index]; }
		}

		#endregion
		#region IEnumerable<T>

		/// <summary>
		/// Получить перечислитель
		/// </summary>
		/// <returns>(-)</returns>
		public IEnumerator<T> GetEnumerator()
		{
			return _list.GetEnumerator();
		}

		/// <summary>
		/// Получить перечислитель
		/// </summary>
		/// <returns>(-)</returns>
		IEnumerator IEnumerable.GetEnumerator()
		{
			return _list.GetEnumerator();
		}

		#endregion
		#region IList<T>

		/// <summary>
		/// Определить индекс элемента
		/// </summary>
		int IList<T>.IndexOf(T item)
		{
			return _list.IndexOf(item);
		}

		/// <summary>
		/// !
		/// Не поддерживается
		/// </summary>
		void IList<T>.Insert(int index, T item)
		{
			// All mutating members throw, matching IsReadOnly returning true.
			throw new NotSupportedException();
		}

		/// <summary>
		/// !
		/// Не поддерживается
		/// </summary>
		void IList<T>.RemoveAt(int index)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Получить элемент по индексу
		/// </summary>
		T IList<T>.this[int index]
		{
			get { return this[index]; }
			set { throw new NotSupportedException(); }
		}

		void ICollection<T>.Add(T item)
		{
			throw new NotSupportedException();
		}

		void ICollection<T>.Clear()
		{
			throw new NotSupportedException();
		}

		bool ICollection<T>.Contains(T item)
		{
			return _list.Contains(item);
		}

		void ICollection<T>.CopyTo(T[] array, int arrayIndex)
		{
			_list.CopyTo(array, arrayIndex);
		}

		bool ICollection<T>.IsReadOnly
		{
			get { return true; }
		}

		bool ICollection<T>.Remove(T item)
		{
			throw new NotSupportedException();
		}

		#endregion
	}
}
