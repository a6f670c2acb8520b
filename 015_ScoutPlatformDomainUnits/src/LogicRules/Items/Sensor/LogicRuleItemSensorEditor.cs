/*
 * Edits a sensor condition's options: the sensor type under "t", the sensor number under "n" and
 * the compared value under "v". The type is stored 30000 lower than it is exposed, so the getter
 * adds 30000 and the setter subtracts it. The other two values are written as given. Save returns
 * the options as a new PropertyContainer.
 */
using Scout.Platform.Library;

namespace Scout.Platform.Domain.Units.LogicRules.Items.Sensor
{
	public sealed class LogicRuleItemSensorEditor
	{
		private readonly PropertyContainerEditor _properties;

		internal const string SensorTypeKey = "t";

		internal const string SensorNumberKey = "n";

		internal const string ValueKey = "v";

		public int? SensorType
		{
			get
			{
				// A stored 12 reads as 30012, and setting 30012 stores 12, so the offset cancels
				// on a round trip through this editor or the view.
				int? storedValue = _properties?.GetInt32("t");
				return (!storedValue.HasValue) ? null : new int?(storedValue.GetValueOrDefault() + 30000);
			}
			set
			{
				PropertyContainerEditor properties = _properties;
				if (properties != null)
				{
					string key = "t";
					int? sensorType = value;
					properties.SetInt32(key, (sensorType.HasValue ? new int?(sensorType.GetValueOrDefault() - 30000) : null));
				}
			}
		}

		public int? SensorNumber
		{
			get
			{
				return _properties?.GetInt32("n");
			}
			set
			{
				_properties?.SetInt32("n", value);
			}
		}

		public LogicRuleItemSensorValue? Value
		{
			get
			{
				// Casts with no check that the integer is a defined LogicRuleItemSensorValue.
				int? storedValue = _properties?.GetInt32("v");
				return (!storedValue.HasValue) ? null : new LogicRuleItemSensorValue?((LogicRuleItemSensorValue)storedValue.GetValueOrDefault());
			}
			set
			{
				PropertyContainerEditor properties = _properties;
				if (properties != null)
				{
					string key = "v";
					LogicRuleItemSensorValue? logicRuleItemSensorValue = value;
					properties.SetInt32(key, (logicRuleItemSensorValue.HasValue ? new int?((int)logicRuleItemSensorValue.GetValueOrDefault()) : null));
				}
			}
		}

		public LogicRuleItemSensorEditor(PropertyContainer options)
		{
			// Null options start an empty editor, just as the parameterless constructor does.
			_properties = (options?.ToEditor() ?? new PropertyContainerEditor(null));
		}

		/// <summary>
		/// Starts from empty options, for a new condition.
		/// </summary>
		public LogicRuleItemSensorEditor()
			: this(null)
		{
		}

		public PropertyContainer Save()
		{
			return _properties?.ToContainer();
		}
	}
}
