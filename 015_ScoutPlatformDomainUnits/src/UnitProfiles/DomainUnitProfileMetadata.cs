/*
 * Readonly table name and Guid for the unit-profile domain, set once by the static constructor.
 */
using System;

namespace Scout.Platform.Domain.Units.UnitProfiles
{
	public static class DomainUnitProfileMetadata
	{
		public static readonly string TableName;

		public static readonly Guid DomainId;

		static DomainUnitProfileMetadata()
		{
			TableName = "unit_profiles";
			DomainId = new Guid("3CEB918D-0C0C-49EE-A0F8-82B31E7D76CF");
		}
	}
}
