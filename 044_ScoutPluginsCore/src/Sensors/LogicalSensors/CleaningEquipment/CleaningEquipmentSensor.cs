/*
 * Wraps a discrete (true/false) sensor as grain cleaning equipment and adds a work type and a
 * free-text description. Both values are saved in the settings dictionary next to the base
 * settings. When values are shown, true and false become localized on/off text. On load, both
 * values are reset to defaults before the keys are read, so any missing key leaves the default.
 */
using System;
using System.Collections.Generic;
using Scout.Plugins.Core.Sensors.LogicalSensors.Base;


namespace Scout.Plugins.Core.Sensors.LogicalSensors.CleaningEquipment
{
	/// <summary>
	/// Сенсор оборудования очистки зерна.
	/// </summary>
	public class CleaningEquipmentSensor : DiscreteWrapperSensor
	{
		#region Свойства (открытые)

		public override SensorType SensorType
		{
			get { return SensorType.CleaningEquipmentSensor; }
		}

		/// <summary>
		///  Тип работы сенсора.
		/// </summary>
		public CleaningEquipmentWorkType WorkType { get; set; }

		/// <summary>
		/// Текстовое описание дополнительного оборудования/системы.
		/// </summary>
		public string TextDescription { get; set; }

		#endregion


		#region Методы (открытые)

		/// <summary>
		/// Copies the base settings into a new dictionary, then adds the work type as its integer
		/// value. The initializer uses Add, so a base key with the same name would throw.
		/// </summary>
		public override IDictionary<string, string> SerializeSettings()
		{
			return new Dictionary<string, string>(base.SerializeSettings())
			{
				{ "cleaneq_worktype", ((int)WorkType).ToString() },
				{ "cleaneq_descr", TextDescription }
			};
		}

		public override void DeserializeSettings(IDictionary<string, string> data)
		{
			base.DeserializeSettings(data);

			// Defaults are set before the null check, so a null or partial dictionary still leaves
			// the work type at Pss and the description empty.
			WorkType = CleaningEquipmentWorkType.Pss;
			TextDescription = String.Empty;

			if (data == null) return;

			// Convert.ToInt32 throws on non-numeric text, and any integer is cast to the enum as
			// it is.
			if (data.ContainsKey("cleaneq_worktype"))
				WorkType = (CleaningEquipmentWorkType)Convert.ToInt32(data["cleaneq_worktype"]);

			if (data.ContainsKey("cleaneq_descr"))
				TextDescription = data["cleaneq_descr"];
		}

		#endregion

		public static bool? GetValue(SensorValue value)
		{
			return GetValue<bool>(value);
		}

		public override string GetDisplayText(bool? value)
		{
			if (value == true)
				return Properties.Resources.CleaningEquipmentSensor_DisplayText_On;

			if (value == false)
				return Properties.Resources.CleaningEquipmentSensor_DisplayText_Off;

			// Only null reaches the base text.
			return base.GetDisplayText(value);
		}
	}
}
