using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Scout.Platform.Library.Collections
{
	/// <summary>
	/// Расширения для ReadOnlyList
	/// </summary>
	[SuppressMessage("ReSharper", "PossibleMultipleEnumeration")]
	public static class ReadOnlyListExtensions
	{
		/// <summary>
		/// Метод расширения для преобразования последовательности в массив
		/// </summary>
		/// <param name="collection">
		/// Последовательность 
		/// </param>
		/// <typeparam name="T">
		/// Тип элементов
		/// </typeparam>
		/// <returns>
		/// Массив элементов
		/// </returns>
		public static T[] ToReadOnlyArray<T>(this IReadOnlyCollection<T> collection)
		{
			if (collection == null)
			{
				return null;
			}

			// An array input is returned as is, not copied; callers must not modify it.
			var result = collection as T[];
			if (result != null)
			{
				return result;
			}

			var list = collection as List<T>;
			if (list != null)
			{
				return list.ToArray();
			}

			// Delegates to ReadOnlyList.ToArray, which may return the wrapped array itself.
			var readOnlyList = collection as ReadOnlyList<T>;
			if (readOnlyList != null)
			{
				return readOnlyList.ToArray();
			}

			// Fallback copies in enumeration order; the collection must not change between reading
			// Count and enumerating.
			result = new T[collection.Count];
			var index = 0;
			foreach (var item in collection)
			{
				result[index++] = item;
			}

			return result;
		}
	}
}
