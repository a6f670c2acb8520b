/*
 * Transfer object for a driver group, holding its company, description, member count, member ids
 * and a role. Clone builds a copy whose driver id array is a separate array, so a change to one
 * group's ids does not show in the other.
 */
using System;
using Scout.Plugins.Core.Scopes;

namespace Scout.Plugins.Core.Drivers
{
    public class DriversGroupDto
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public int CompanyId { get; set; }

        public string Description { get; set; }

        public int DriversCount { get; set; }

        public int[] DriverIds { get; set; }

        public PositionRole Role { get; set; }

        public DriversGroupDto Clone()
        {
            int[] driverIds = null;
            
            if (this.DriverIds != null)
            {
                driverIds = new int[this.DriverIds.Length];
                this.DriverIds.CopyTo(driverIds, 0);
            }
            else
            {
                // A null source array becomes an empty one, so a clone never has null DriverIds;
                // cloning a group with DriverIds = null gives Length 0.
                driverIds = new int[0];
            }

            // DriversCount is copied as stored rather than taken from the array length, and Role
            // is assigned as is.
            return new DriversGroupDto
                {
                    CompanyId = this.CompanyId,
                    Description = this.Description,
                    Name = this.Name,
                    Id = this.Id,
                    DriversCount = this.DriversCount,
                    DriverIds = driverIds,
                    Role = this.Role
                };
        }
    }
}
