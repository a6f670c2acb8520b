/*
 * Unit fields numbered from 1 as in DriverField, so Year ends up as 5.
 */
namespace Scout.Plugins.Core.CustomizableMasks.Data
{
    public enum UnitField : byte
    {
        Name = 1,
        GarageNumber,
        StateNumber,
        VinNumber,
        Year
    }
}
