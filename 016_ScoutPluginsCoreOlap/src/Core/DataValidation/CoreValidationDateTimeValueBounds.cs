/*
 * An immutable pair of DateTime limits; AssertDateTime rejects values strictly before Min or after
 * Max.
 */
using System;

namespace Scout.Plugins.Core.Olap.Core.DataValidation
{
	public struct CoreValidationDateTimeValueBounds
	{
		public DateTime Min { get; private set; }
		public DateTime Max { get; private set; }

		public CoreValidationDateTimeValueBounds( DateTime min, DateTime max )
			: this()
		{
			Min = min;
			Max = max;
		}
	}
}
