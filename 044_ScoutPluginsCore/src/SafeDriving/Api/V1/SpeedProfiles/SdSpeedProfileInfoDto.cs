/*
 * Carries a speed profile without its geofence ids, with values fixed at construction. The reader
 * builds it in ReadProfileInfoV1 for paged info lists and for import responses.
 */
using Scout.Plugins.Core.Scopes;

namespace Scout.Plugins.Core.SafeDriving.Api.V1.SpeedProfiles
{
	public class SdSpeedProfileInfoDto
	{
		public int Id { get; private set; }
		public string Name { get; private set; }
		public PositionRole PositionRole { get; private set; }
		public double AllowedSpeedKmh { get; private set; }
		public double CriticalSpeedKmh { get; private set; }

		public SdSpeedProfileInfoDto(int id, string name, PositionRole positionRole,
			double allowedSpeedKmh, double criticalSpeedkmh)
		{
			Id = id;
			Name = name;
			PositionRole = positionRole;
			AllowedSpeedKmh = allowedSpeedKmh;
			CriticalSpeedKmh = criticalSpeedkmh;
		}
	}
}
