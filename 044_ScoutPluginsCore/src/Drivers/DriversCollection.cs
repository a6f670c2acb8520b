/*
 * Drivers listing result: the visible driver groups plus a flag telling whether new groups may be
 * added.
 */
using System.Runtime.Serialization;

namespace Scout.Plugins.Core.Drivers
{
    public class DriversCollection
    {
        [DataMember(EmitDefaultValue = false)]
        public bool CanAddGroups { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public DriversGroupDto[] Groups { get; set; }
    }
}
