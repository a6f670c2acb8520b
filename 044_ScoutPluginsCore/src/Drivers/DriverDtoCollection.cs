/*
 * Wraps an array of driver records as one object.
 */
namespace Scout.Plugins.Core.Drivers
{
    public class DriverDtoCollection
    {
        public DriverDto[] DriversDtos { get; set; }
    }
}
