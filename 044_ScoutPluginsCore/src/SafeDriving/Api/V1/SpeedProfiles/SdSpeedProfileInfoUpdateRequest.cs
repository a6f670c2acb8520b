/*
 * Addresses a profile by id and carries a new name and two speeds, with no geofences or position
 * role. The reader builds it only as an item of a changeset request.
 */
namespace Scout.Plugins.Core.SafeDriving.Api.V1.SpeedProfiles
{
	public class SdSpeedProfileInfoUpdateRequest
	{
		public int Id { get; private set; }
		public string Name { get; private set; }
		public double AllowedSpeedKmh { get; private set; }
		public double CriticalSpeedKmh { get; private set; }

		public SdSpeedProfileInfoUpdateRequest(int id, string name, double allowedSpeedKmh, double criticalSpeedkmh)
		{
			Id = id;
			Name = name;
			AllowedSpeedKmh = allowedSpeedKmh;
			CriticalSpeedKmh = criticalSpeedkmh;
		}
	}
}
