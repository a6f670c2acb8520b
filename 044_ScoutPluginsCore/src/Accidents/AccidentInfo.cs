/*
 * Value type holding only the UTC moment of an accident.
 */
using System;

namespace Scout.Plugins.Core.Accidents
{
	public struct AccidentInfo
	{
		public DateTime AccidentDateUtc { get; set; }
	}
}
