/*
 * Request body that pairs a driver id with the unit ids to bind to that driver;
 * SetDriverBindingUnits sends it.
 */
using System.Runtime.Serialization;

namespace Scout.Plugins.Core.Drivers
{
    public class DriverBindingUnitsCollection
    {
        [DataMember(EmitDefaultValue = false)]
        public int DriverId { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public int[] Units { get; set; }
    }
}
