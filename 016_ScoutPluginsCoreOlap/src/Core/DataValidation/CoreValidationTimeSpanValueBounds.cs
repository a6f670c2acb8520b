/*
 * An immutable pair of TimeSpan limits; AssertTimeSpan reports values below Min or above Max.
 */
using System;

namespace Scout.Plugins.Core.Olap.Core.DataValidation
{
	public struct CoreValidationTimeSpanValueBounds
	{
		public TimeSpan Min { get; private set; }
		public TimeSpan Max { get; private set; }

		public CoreValidationTimeSpanValueBounds( TimeSpan min, TimeSpan max )
			: this()
		{
			Min = min;
			Max = max;
		}
	}
}
