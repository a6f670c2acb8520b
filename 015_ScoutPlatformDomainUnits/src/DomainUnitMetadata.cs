/*
 * Static lookup giving the unit domain's Guid and table name, plus a Guid and table name for unit
 * extra data, all four assigned by the static constructor.
 */
using System;

namespace Scout.Platform.Domain.Units
{
	public static class DomainUnitMetadata
	{
		public static Guid DomainId;

		public static string TableName;

		public static Guid ExtraDataDomainId;

		public static string ExtraDataTableName;

		static DomainUnitMetadata()
		{
			DomainId = new Guid("5C43A213-9C72-4FEF-BC13-40939DBD51A1");
			TableName = "units";
			ExtraDataDomainId = new Guid("7FA9821D-61E9-4D58-932D-9FC382A67E26");
			ExtraDataTableName = "units_extra_data";
		}
	}
}
