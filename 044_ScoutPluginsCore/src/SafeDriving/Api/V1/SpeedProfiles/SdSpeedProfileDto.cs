/*
 * Holds one speed profile with values fixed at construction. The reader's ReadProfileV1 builds it
 * from an id, a name, a PositionRole cast from a byte, two speeds and geofence ids.
 */
using System.Collections.Generic;
using Scout.Plugins.Core.Scopes;

namespace Scout.Plugins.Core.SafeDriving.Api.V1.SpeedProfiles
{
	public class SdSpeedProfileDto
	{
		public int Id { get; private set; }
		public string Name { get; private set; }
		public PositionRole PositionRole { get; private set; }
		public IReadOnlyList<int> GeofenceIds { get; private set; }
		public double AllowedSpeedKmh { get; private set; }
		public double CriticalSpeedKmh { get; private set; }

		public SdSpeedProfileDto(int id, string name, PositionRole positionRole, IReadOnlyList<int> geofenceIds,
			double allowedSpeedKmh, double criticalSpeedkmh)
		{
			Id = id;
			Name = name;
			PositionRole = positionRole;
			// The list reference is stored as passed in, so the caller's list and this object
			// share it.
			GeofenceIds = geofenceIds;
			AllowedSpeedKmh = allowedSpeedKmh;
			CriticalSpeedKmh = criticalSpeedkmh;
		}
	}
}
