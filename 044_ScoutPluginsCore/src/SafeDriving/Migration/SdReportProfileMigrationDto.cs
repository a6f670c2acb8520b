/*
 * Carries one report profile through migration in readonly fields set once by the constructor. The
 * constructor's parameter order matches the order in which SdMigrationReader reads these values
 * and SdMigrationWriter writes them.
 */
using System;

namespace Scout.Plugins.Core.SafeDriving.Migration
{
	public class SdReportProfileMigrationDto
	{
		public readonly int Id;

		public readonly string Name;

		public readonly int CompanyId;

		public readonly DateTime TimestampUtc;

		public readonly int DataVersion;

		public readonly string Data;

		public readonly string Scopes;

		public SdReportProfileMigrationDto(int id, string name, int companyId, DateTime timestampUtc, int dataVersion, string data, string scopes)
		{
			Id = id;
			Name = name;
			CompanyId = companyId;
			TimestampUtc = timestampUtc;
			DataVersion = dataVersion;
			Data = data;
			Scopes = scopes;
		}
	}
}
