/*
 * Describes a groupable item by its weight center, radius, member quad items, distance and
 * overlap.
 */
namespace Scout.Explorer.Modules.Units.Grouping {
    public interface IGroupedItem {
        WeightPoint WeightCenter { get; }
        QuadItem[] Items { get; }
        double Radius { get; }

        double GetDistance(IGroupedItem another);
        bool Intersect(IGroupedItem another);
    }
}
