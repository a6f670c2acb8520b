/*
 * Addresses a profile by id and carries a new name, speeds and geofence ids. The reader reads the
 * id, name, allowed speed, critical speed and then the ids, although the constructor takes the ids
 * before the speeds.
 */
using System.Collections.Generic;

namespace Scout.Plugins.Core.SafeDriving.Api.V1.SpeedProfiles
{
	public class SdSpeedProfileUpdateRequest
	{
		public int Id { get; private set; }
		public string Name { get; private set; }
		public IReadOnlyList<int> GeofenceIds { get; private set; }
		public double AllowedSpeedKmh { get; private set; }
		public double CriticalSpeedKmh { get; private set; }

		public SdSpeedProfileUpdateRequest(int id, string name, IReadOnlyList<int> geofenceIds,
			double allowedSpeedKmh, double criticalSpeedkmh)
		{
			Id = id;
			Name = name;
			GeofenceIds = geofenceIds;
			AllowedSpeedKmh = allowedSpeedKmh;
			CriticalSpeedKmh = criticalSpeedkmh;
		}
	}
}
