/*
 * Holds an array of units so they can be passed around as one object.
 */
namespace Scout.Plugins.Core.Units
{
    public class UnitDtoCollection
    {
        public UnitDto[] Units { get; set; }
    }
}
