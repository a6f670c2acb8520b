/*
 * Kinds of agricultural work, int-backed and numbered in order from Unknown at 0 to Other at 19.
 */
namespace Scout.Plugins.Core.Sensors.LogicalSensors.Agriculture
{
    public enum AgricultureSensorWorkType
    {
        Unknown = 0,
        Harrowing,
        SoilFertilization,
        SprinklingFertilization,
        Tedding,
        Plowing,
        Disking,
        Mowing,
        MowingGrinding,
        Cultivation,
        HarvestGrinding,
        PotatoPlanting,
        Pressing,
        Packing,
        Planting,
        GrainHarvesting,
        CultivatedHarvesting,
        PickupHarvesting,
        Chiseling,
        Other
    }
}
