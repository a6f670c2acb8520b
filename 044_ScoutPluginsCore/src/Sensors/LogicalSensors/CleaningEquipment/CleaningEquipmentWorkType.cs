/*
 * Cleaning work kinds; with no Unknown member, a default value reads as Pss.
 */
namespace Scout.Plugins.Core.Sensors.LogicalSensors.CleaningEquipment
{
    public enum CleaningEquipmentWorkType
    {
        Pss,
        Salt,
        SaltBrine,
        Brush,
        Plough,
        VacuumCleaner,
        Other
    }
}
