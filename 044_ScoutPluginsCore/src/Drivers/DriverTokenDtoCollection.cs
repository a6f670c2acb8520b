/*
 * Wraps an array of driver tokens as one object.
 */
namespace Scout.Plugins.Core.Drivers
{
    public class DriverTokenDtoCollection
    {
        public DriverTokenDto[] DriverTokenDtos { get; set; }
    }
}
