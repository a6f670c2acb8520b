/*
 * Plain mutable record of a device's vehicle and owner reference details, with no validation; the
 * release year is stored as text and the vehicle type as a single byte.
 */
namespace Scout.Plugins.Core.Devices
{
    public class DeviceReferenceInfo
    {
        public string Vin { get; set; }
        public string RegistrationNumber { get; set; }
        public string VehicleBrand { get; set; }
        public string VehicleModel { get; set; }
        public string ReleaseYear { get; set; }
        public byte VehicleType { get; set; }
        public string CompanyName { get; set; }
        public string Comment { get; set; }
    }
}
