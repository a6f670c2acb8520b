/*
 * Serializable result holding one assigned unit id and an array of unit ids, returned by the
 * driver available-units request.
 */
using System.Runtime.Serialization;

namespace Scout.Plugins.Core.Drivers
{
    public class DriverAvailableUnitsCollection
    {
        [DataMember(EmitDefaultValue = false)]
        public int AssignedUnitId { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public int[] Units { get; set; }
    }
}
