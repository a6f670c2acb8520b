/*
 * Describes agricultural equipment as a boolean logical sensor whose on/off value comes from a
 * linked defining sensor, plus work settings stored as string attributes. GetValue and GetRawValue
 * both call GetValue on the defining sensor when it is a Sensor<bool>, and return null otherwise.
 * SerializeSettings adds as_* keys on top of the base settings, writing numbers in invariant
 * culture. DeserializeSettings applies the base settings first, then reads the same keys back.
 * GetDisplayText reverses the order of two-character pairs in a string, but only when the settings
 * are not manual.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Scout.Infrastructure;
using Scout.Infrastructure.Logging;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Devices;
using Scout.Plugins.Core.Sensors.Base;

namespace Scout.Plugins.Core.Sensors.LogicalSensors.Agriculture
{
    public class AgricultureSensor : LogicalSensor<bool>
    {
        public Sensor HingedEquipmentSensor { get; set; }
        public Sensor DefiningSensor { get; set; }
        public string IndividualName { get; set; }
        public AgricultureSensorWorkType? WorkType { get; set; }
        public double? EquipmentWidth { get; set; }
        public double? FuelConsumptionLiterPerHa { get; set; }
        public double? WorkingSpeed { get; set; }
        public bool IsManualSetting { get; set; }

        public override SensorType SensorType
        {
            get { return SensorType.AgricultureSensor; }
        }

        public override bool? GetValue(IDeviceData data)
        {
            if (DefiningSensor == null)
                return null;
            // A defining sensor of any other value type gives null rather than a conversion.
            Sensor<bool> agricultureSensor = DefiningSensor as Sensor<bool>;
            return agricultureSensor != null ? agricultureSensor.GetValue(data) : null;
        }

        public override bool? GetRawValue(IDeviceData data)
        {
            if (DefiningSensor == null)
                return null;
            Sensor<bool> agricultureSensor = DefiningSensor as Sensor<bool>;
            return agricultureSensor != null ? agricultureSensor.GetValue(data) : null;
        }

        public override IDictionary<string, string> SerializeSettings()
        {
            Dictionary<string, string> attrSettings = new Dictionary<string, string>(base.SerializeSettings());

            // Optional settings are written only when set, so an absent key leaves that property
            // untouched on deserialization.
            if (IndividualName != null)
                attrSettings["as_name"] = IndividualName;

            // The work type is stored as the enum's integer value.
            if (WorkType.HasValue)
                attrSettings["as_worktype"] = ((int)WorkType.Value).ToString();

            if (EquipmentWidth.HasValue)
                attrSettings["as_equipmentwidth"] = EquipmentWidth.Value.ToString(CultureInfo.InvariantCulture);

            if (FuelConsumptionLiterPerHa.HasValue)
                attrSettings["as_fuelconsumptionlperha"] = FuelConsumptionLiterPerHa.Value.ToString(CultureInfo.InvariantCulture);

            if (WorkingSpeed.HasValue)
                attrSettings["as_workingspeed"] = WorkingSpeed.Value.ToString(CultureInfo.InvariantCulture);

            // This key is always written, as True or False from bool.ToString.
            attrSettings["as_ismanualsetting"] = IsManualSetting.ToString();

            return attrSettings;
        }

        public override void DeserializeSettings(IDictionary<string, string> data)
        {
            // Base settings are applied before the null check, so a null dictionary still reaches
            // the base class.
            base.DeserializeSettings(data);

            if (data == null)
                return;

            if (data.ContainsKey("as_name"))
                IndividualName = data["as_name"];

            if (data.ContainsKey("as_worktype"))
            {
                        try
                        {
                            int type;
                                // Non-integer text, or a number that is not defined in the enum
                                // such as 99, falls back to Other.
                                if (int.TryParse(data["as_worktype"], out type) && Enum.IsDefined(typeof(AgricultureSensorWorkType), type))
                                    WorkType = (AgricultureSensorWorkType)type;
                                else WorkType = AgricultureSensorWorkType.Other; 
                        }
                        catch (Exception exc)
                        {
                            // Any exception is logged and the work type is set to Other, so
                            // deserialization continues.
                            LogManager.ExceptionLog.Log(ErrorLevel.Error, exc.Message);
                            WorkType = AgricultureSensorWorkType.Other;
                        }
            }

            double doubleValue;
            // An unparsable number leaves the previous value in place rather than clearing it.
            if (data.ContainsKey("as_equipmentwidth") && ConvertHelper.TryParseToDouble(data["as_equipmentwidth"], out doubleValue))
                EquipmentWidth = doubleValue;

            if (data.ContainsKey("as_fuelconsumptionlperha") && ConvertHelper.TryParseToDouble(data["as_fuelconsumptionlperha"], out doubleValue))
                FuelConsumptionLiterPerHa = doubleValue;

            if (data.ContainsKey("as_workingspeed") && ConvertHelper.TryParseToDouble(data["as_workingspeed"], out doubleValue))
                WorkingSpeed = doubleValue;

            // A missing or unparsable flag makes the sensor manual.
            if (data.ContainsKey("as_ismanualsetting"))
            {
                bool isManualSetting;
                if (bool.TryParse(data["as_ismanualsetting"], out isManualSetting))
                    IsManualSetting = isManualSetting;
                else IsManualSetting = true;
            }
            else IsManualSetting = true;
        }

        public override Sensor[] LinkedSensors
        {
            get { return new[] { DefiningSensor }; }
            set
            {
                // A null or empty array keeps the current link; otherwise the first element is
                // taken, whatever its type.
                if (value == null || value.Length == 0)
                    return;
                DefiningSensor = value[0];
            }
        }

        /// <summary>
        /// This is not an override: it takes a ScoutString, while the sensor's own value type is
        /// bool.
        /// </summary>
        public string GetDisplayText(ScoutString? str)
        {
            if (!IsManualSetting)
            {
                if (!str.HasValue || str.Value.Value.Length == 0)
                    return str;

                string strValue = str.Value.Value;
                // Odd lengths get a leading zero so that every pair is complete.
                if ((strValue.Length % 2) != 0)
                    strValue = "0" + strValue;

                var sb = new StringBuilder();
                // Walks the pairs from the end and keeps each pair's inner order. For example,
                // 12345 is padded to 012345 and comes out as 452301.
                for (int i = strValue.Length - 1; i > 0; i -= 2)
                {
                    sb.Append(strValue[i - 1]);
                    sb.Append(strValue[i]);
                }
                return sb.ToString();
            }
            // Manual settings show no text.
            return "";
        }
    }
}
