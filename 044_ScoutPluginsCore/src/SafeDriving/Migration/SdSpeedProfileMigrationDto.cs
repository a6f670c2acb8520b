/*
 * Carries one speed profile during migration. The reader and writer stream all eight properties in
 * this declaration order, Id through Geofences.
 */
using System;

namespace Scout.Plugins.Core.SafeDriving.Migration
{
	public sealed class SdSpeedProfileMigrationDto
	{
		public int Id { get; set; }
		public double AllowedSpeed { get; set; }
		public double CriticalSpeed { get; set; }
		public string Name { get; set; }

		public int CompanyId { get; set; }
		public DateTime TimestampUtc { get; set; }
		public string Scopes { get; set; }
		public string Geofences { get; set; }
	}
}
