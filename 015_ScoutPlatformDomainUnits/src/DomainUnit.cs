/*
 * Immutable record of one unit: id, optional device id, name, description, state and garage
 * numbers, VIN and an Olson timezone id, all fixed by the constructor.
 */
using Scout.Infrastructure.Devices;

namespace Scout.Platform.Domain.Units
{
	public sealed class DomainUnit
	{
		public readonly int UnitId;

		/// <summary>
		/// Nullable, unlike the terminal's device id, so a unit can exist with no device bound to
		/// it.
		/// </summary>
		public readonly DeviceId? DeviceId;

		public readonly string Name;

		public readonly string Description;

		public readonly string StateNumber;

		public readonly string GarageNumber;

		public readonly string VinNumber;

		public readonly string TimezoneOlsonId;

		public DomainUnit(int unitId, DeviceId? deviceId, string name, string description, string stateNumber, string garageNumber, string vinNumber, string timezoneOlsonId)
		{
			this.UnitId = unitId;
			this.DeviceId = deviceId;
			this.Name = name;
			this.GarageNumber = garageNumber;
			this.StateNumber = stateNumber;
			this.Description = description;
			this.VinNumber = vinNumber;
			this.TimezoneOlsonId = timezoneOlsonId;
		}
	}
}
