/*
 * One unit's profile: its unit id and a property container, which UnitProfileWriter writes with
 * WriteProperties and UnitProfileReader reads back with ReadProperties.
 */
namespace Scout.Plugins.Core.UnitProfiles.V1
{
    public sealed class UnitProfileDtoV1
    {
        public readonly int UnitId;

        public readonly Platform.Library.PropertyContainer Properties;

        public UnitProfileDtoV1(int unitId,
                                Platform.Library.PropertyContainer properties)
        {
            this.UnitId = unitId;
            this.Properties = properties;
        }
    }
}
