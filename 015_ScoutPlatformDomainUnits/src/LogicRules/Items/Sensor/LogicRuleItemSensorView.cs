/*
 * Read-only access to a sensor condition's options, using the same keys and the same 30000 offset
 * on the sensor type as the editor, so both report the same number.
 */
using Scout.Platform.Library;

namespace Scout.Platform.Domain.Units.LogicRules.Items.Sensor
{
	public sealed class LogicRuleItemSensorView
	{
		private readonly PropertyContainer _properties;

		public int? SensorType
		{
			get
			{
				int? storedValue = _properties?.GetInt32("t");
				return (!storedValue.HasValue) ? null : new int?(storedValue.GetValueOrDefault() + 30000);
			}
		}

		public int? SensorNumber
		{
			get
			{
				return _properties?.GetInt32("n");
			}
		}

		public LogicRuleItemSensorValue? Value
		{
			get
			{
				int? storedValue = _properties?.GetInt32("v");
				return (!storedValue.HasValue) ? null : new LogicRuleItemSensorValue?((LogicRuleItemSensorValue)storedValue.GetValueOrDefault());
			}
		}

		public LogicRuleItemSensorView(PropertyContainer options)
		{
			// May be null; each getter then yields null and Edit starts from empty options.
			_properties = options;
		}

		public LogicRuleItemSensorEditor Edit()
		{
			return new LogicRuleItemSensorEditor(_properties);
		}
	}
}
