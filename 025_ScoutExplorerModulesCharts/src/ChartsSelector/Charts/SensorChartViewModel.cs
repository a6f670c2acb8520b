/*
 * Chart entry tied to one sensor. Its title is always the sensor's name, and GetDefinition
 * combines the sensor's type and number with the chosen value format into a SensorDefinition.
 */
namespace Scout.Explorer.Modules.Charts.ChartsSelector.Charts
{
    using Scout.Plugins.Core.Sensors;
    using Scout.Plugins.Core.Client.Sensors;

    public sealed class SensorChartViewModel : ChartViewModel
    {
        private readonly SensorViewModel _sensor;
        public SensorViewModel Sensor
        {
            get { return _sensor; }
        }

        private SensorValueFormat _format;
        public SensorValueFormat Format
        {
            get { return _format; }
            set { _format = value; }
        }

        /// <summary>
        /// Format defaults to RawValue when none is given.
        /// </summary>
        public SensorChartViewModel(SensorViewModel sensor, SensorValueFormat format = SensorValueFormat.RawValue)
            : base()
        {
            this._sensor = sensor;
            this.Format = format;
        }

        public override string Title
        {
            get { return Sensor.Name; }
            // Assignments are ignored, so the title cannot drift from Sensor.Name.
            protected set { }
        }

        public SensorDefinition GetDefinition()
        {
            // Format is read at call time, so a format changed after construction is reflected in
            // every later definition.
            return new SensorDefinition(Sensor.SensorType, Sensor.Number, Format);
        }
    }
}
