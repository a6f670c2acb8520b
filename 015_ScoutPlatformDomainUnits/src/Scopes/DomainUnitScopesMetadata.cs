/*
 * Readonly Guid and table name for the unit-scope domain, assigned once by the static constructor.
 */
using System;

namespace Scout.Platform.Domain.Units.Scopes
{
	public static class DomainUnitScopesMetadata
	{
		public static readonly Guid DomainId;

		public static readonly string TableName;

		static DomainUnitScopesMetadata()
		{
			DomainId = new Guid("1876C0DE-8BE7-4429-BACD-977052F7E193");
			TableName = "unit_scopes";
		}
	}
}
