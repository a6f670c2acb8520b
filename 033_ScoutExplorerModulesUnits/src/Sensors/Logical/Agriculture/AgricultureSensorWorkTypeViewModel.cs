/*
 * Read-only pairing of an agriculture work type with a display name, so a list can show the name
 * while binding to the work type.
 */
using Scout.Plugins.Core.Sensors.LogicalSensors.Agriculture;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.Agriculture
{
	public class AgricultureSensorWorkTypeViewModel
	{
		private readonly AgricultureSensorWorkType _workType;

		public AgricultureSensorWorkTypeViewModel(AgricultureSensorWorkType workType, string name)
		{
			_workType = workType;
			Name = name;
		}

		public AgricultureSensorWorkType WorkType
		{
			get { return _workType; }
		}

		public string Name { get; private set; }
	}
}
