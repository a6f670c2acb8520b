/*
 * Static Guid and table name for the unit-type domain, which has no extra-data pair.
 */
using System;

namespace Scout.Platform.Domain.Units
{
	public static class DomainUnitTypeMetadata
	{
		public static Guid DomainId = new Guid("1B7A9421-5C2C-483C-AFDE-ED092BF0098F");

		public static string TableName = "unit_types";
	}
}
