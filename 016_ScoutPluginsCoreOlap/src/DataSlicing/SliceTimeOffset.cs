/*
 * Holds an offset as whole milliseconds in an int. The TimeSpan constructor drops any fractional
 * millisecond, and the three-part form sums its parts, so (1, 2, 3) gives 62003.
 */
using System;

namespace Scout.Plugins.Core.Olap.DataSlicing
{
	/// <summary>
	/// Отступ времени. Имеет точность до миллисекунды.
	/// </summary>
	public struct SliceTimeOffset
	{
		private readonly int _milliseconds;

		public SliceTimeOffset(int milliseconds)
			: this()
		{
			_milliseconds = milliseconds;
		}

		public SliceTimeOffset(TimeSpan timeSpan)
			: this((int)timeSpan.TotalMilliseconds)
		{
		}

		public SliceTimeOffset(int minutes, int seconds, int milliseconds)
			: this(60000 * minutes + 1000 * seconds + milliseconds)
		{
		}

		public int TotalMilliseconds => _milliseconds;
	}
}
