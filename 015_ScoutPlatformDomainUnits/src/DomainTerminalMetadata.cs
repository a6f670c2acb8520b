/*
 * Static lookup that pairs the terminal domain's Guid with its table name, and a second Guid and
 * table name for terminal extra data.
 */
using System;

namespace Scout.Platform.Domain.Units
{
	public static class DomainTerminalMetadata
	{
		public static Guid DomainId = new Guid("C485DE0E-EF10-4FB5-AE2C-FFE9E9A36092");

		public static string TableName = "terminals";

		public static Guid ExtraDataDomainId = new Guid("A343955A-101F-4662-92C5-E4D529FF8EF1");

		public static string ExtraDataTableName = "terminals_extra_data";
	}
}
