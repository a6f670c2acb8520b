/*
 * Pairs a numeric id with a name; the shown code sets both only in the constructor.
 */
namespace Scout.Explorer.Modules.Units.Sensors.Analog.Calibration.Charts
{
    public class ChartMode
    {
        public int Id { get; private set; }
        public string Name { get; private set; }
        public ChartMode(int id, string name)
        {
            Id = id;
            Name = name;
        }
    }

}
