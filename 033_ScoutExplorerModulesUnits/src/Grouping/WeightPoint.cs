/*
 * Pairs a point with an item count. Both stay at their defaults, zero and (0,0), until set.
 */
namespace Scout.Explorer.Modules.Units.Grouping
{
    public class WeightPoint
    {
        int _countItems;
        System.Windows.Point _point;

        public int CountItems { get { return _countItems; } set { _countItems = value; } }
        public System.Windows.Point Point { get { return _point; } set { _point = value; } }

    }
}
