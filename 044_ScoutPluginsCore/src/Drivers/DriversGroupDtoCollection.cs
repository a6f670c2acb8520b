/*
 * Wraps an array of driver group records as one object.
 */
namespace Scout.Plugins.Core.Drivers
{
    public class DriversGroupDtoCollection
    {
        public DriversGroupDto[] DriversGroupDtos { get; set; }
    }
}
