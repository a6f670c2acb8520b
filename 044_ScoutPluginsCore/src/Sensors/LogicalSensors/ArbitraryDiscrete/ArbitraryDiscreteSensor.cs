/*
 * Implements a logical discrete sensor defined by a formula over child sensors. Each child sensor
 * is held in a FormulaSensorItem together with the parameter name the formula uses for it. The
 * sensor does not compute values from device data itself. It exposes its children, parses Formula
 * on demand, and saves or restores the formula, names and display texts through a key-value
 * dictionary. The LinkedSensors setter rebuilds FormulaItems from a new sensor array and carries
 * parameter names over to sensors that match by type and number.
 */
using System;
using Scout.Plugins.Core.Devices;
using System.Text;
using System.Collections.Generic;
using Scout.Plugins.Core.Properties;
using Scout.Plugins.Core.Sensors.Base;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Sensors.LogicalSensors.ArbitraryAnalog;
using System.Linq;

namespace Scout.Plugins.Core.Sensors.LogicalSensors.ArbitraryDiscrete
{
	public class ArbitraryDiscreteSensor : LogicalSensor<bool>, IArbitrarySensor, IComplexComposeSensor
    {
        public ArbitraryDiscreteSensor()
        {
            // Starts with an empty array so the members that iterate FormulaItems work before any
            // sensors are linked.
            FormulaItems = new FormulaSensorItem[] { };
        }

        /// <summary>
        /// Items with no sensor, and null items, are left out.
        /// </summary>
        public List<Sensor> GetAllChildSensors()
        {
            List<Sensor> ret = new List<Sensor>();
            foreach (var item in this.FormulaItems)
            {
                if (item?.Sensor != null)
                {
                    ret.Add(item.Sensor);
                }
            }
            return ret;
        }

        /// <summary>
        /// Collects only the child sensors that are themselves composite sensors, for walking
        /// nested formulas.
        /// </summary>
        public List<IComplexComposeSensor> GetChildComplexSensors()
        { 
            List<IComplexComposeSensor> ret = new List<IComplexComposeSensor>();
            foreach (var item in this.FormulaItems)
            {
                if (item.Sensor is IComplexComposeSensor)
                {
                    var itemComplexSensor = item.Sensor as IComplexComposeSensor;

                    if (itemComplexSensor != null)
                    {
                        ret.Add(itemComplexSensor);
                    }
                }
            }
            return ret;
        }

        public SensorDefinition GetSensorDefinition()
        {
            return new SensorDefinition(SensorType, Number, SensorValueFormat.Value);
        }

        public ClrType GetClrType()
        {
            return ClrType;
        }
        public FormulaSensorItem[] GetFormulaItems()
        {
            return FormulaItems;
        }

        public string IndividualName { get; set; }

        public string ActivatedDisplayText { get; set; }

        public string DeactivatedDisplayText { get; set; }

        public string Formula { get; set; }

        public FormulaSensorItem[] FormulaItems { get; set; }

        #region Properties
        /// <summary>
        /// Тип датчика
        /// </summary>
        public override SensorType SensorType
        {
            get { return SensorType.ArbitraryDiscrete; }
        }
        #endregion

        #region Sensor

        /// <summary>
        /// Получает значение датчика для переданных данных с устройства.
        /// </summary>
        /// <param name="data">Данные с устройства</param>
        /// <returns>Значение датчика</returns>
        public override bool? GetValue(IDeviceData data)
        {
            // Both value methods return null regardless of data, so this sensor's value has to
            // come from evaluating the formula tree elsewhere.
            return null;
        }

        /// <summary>
        /// Получает "сырое" значение датчика (без учета параметров калибровки и типа обработки) для переданных данных с устройства.
        /// </summary>
        /// <param name="data">Данные с устройства</param>
        /// <returns>Значение датчика</returns>
        public override bool? GetRawValue(IDeviceData data)
        {
            return null;
        }

        /// <summary>
        /// Every parse failure, including a null or empty formula or one over 500 characters,
        /// becomes a null result, so callers must check for null. Each call parses again.
        /// </summary>
        public ExpressionTree CreateFormulaExpressionTree()
        {
            try
            {
                AnalogFormulaParser parser = new AnalogFormulaParser();

                return parser.Parse(this.Formula);
            }
            catch
            {
                return null;
            }
        }
        public override string GetDisplayText(bool? value)
        {
            if (value == true)
            {
                return Resources.DiscreteSensor_OnText;
            }
            if (value == false)
            {
                return Resources.DiscreteSensor_OffText;
            }
            // Null and any other value are left to the base class.
            return base.GetDisplayText(value);
        }

        #endregion

        #region ISettingsProvider

        /// <summary>
        /// Сериализует конфигурацию.
        /// </summary>
        /// <returns>Словарь пар ключ-значение</returns>
        public override IDictionary<string, string> SerializeSettings()
        {
            // Base settings are copied first, and this sensor's keys are added to them.
            Dictionary<string, string> settings = new Dictionary<string, string>(base.SerializeSettings());
            StringBuilder sb = new StringBuilder();
            bool isFirst = true;
            // Names are joined with ';' by position, and a null item still takes its slot, so the
            // indices stay aligned with FormulaItems: names "x", a null item and "y" give "x;;y".
            foreach (var item in FormulaItems ?? new FormulaSensorItem[] { })
            {
                if (!isFirst)
                {
                    sb.Append(';');
                }
                isFirst = false;
                if (item != null)
                {
                    sb.Append(item.ParameterName);
                }
            }
            settings["itm_nms"] = sb.ToString();
            if (IndividualName != null)
            {
                settings["us_name"] = IndividualName;
            }
            if (Formula != null)
            {
                // Text values are trimmed on save but stored as given on load.
                settings["frmla"] = Formula.Trim();
            }
            if (ActivatedDisplayText != null)
            {
                settings["us_state_on"] = ActivatedDisplayText.Trim();
            }
            if (DeactivatedDisplayText != null)
            {
                settings["us_state_off"] = DeactivatedDisplayText.Trim();
            }
            return settings;
        }

        /// <summary>
        /// Десериализует конфигурацию до состояния, определенного пятеркой.
        /// </summary>
        /// <param name="data">Словарь пар ключ-значение</param>
        public override void DeserializeSettings(IDictionary<string, string> data)
        {

            // Base settings are restored even when data is null.
            base.DeserializeSettings(data);
            if (data == null)
            {
                return;
            }

            if (data.ContainsKey("itm_nms"))
            {
                // Names are written into existing items by position only, so FormulaItems must
                // already hold items, for example through LinkedSensors, for names to be restored.
                // Names or items beyond the shorter of the two are ignored.
                var innerAnalogSensorsParams = data["itm_nms"].Split(';');
                for (var i = 0; i < innerAnalogSensorsParams.Length && i < FormulaItems.Length; i++)
                {
                    var item = FormulaItems[i];
                    if (item != null)
                    {
                        item.ParameterName = innerAnalogSensorsParams[i];
                    }
                }
            }
            if (data.ContainsKey("us_name"))
            {
                IndividualName = data["us_name"];
            }
            if (data.ContainsKey("us_state_on"))
            {
                ActivatedDisplayText = data["us_state_on"];
            }
            if (data.ContainsKey("us_state_off"))
            {
                DeactivatedDisplayText = data["us_state_off"];
            }
            if (data.ContainsKey("frmla"))
            {
                Formula = data["frmla"];
            }
        }

        #endregion

        #region LinkedSensor

        /// <summary>
        /// Includes a null entry for an item that has no sensor, so positions match FormulaItems
        /// except where an item itself is null.
        /// </summary>
        public override Sensor[] LinkedSensors
        {
            get
            {

                List<Sensor> lst = new List<Sensor>();
                foreach (var item in FormulaItems ?? new FormulaSensorItem[] { })
                {
                    if (item != null)
                    {
                        lst.Add(item.Sensor);
                    }
                }
                return lst.ToArray();
            }
            set
            {

                // A null or empty array clears every item, and their parameter names with it.
                if (value == null || value.Length == 0)
                {
                    FormulaItems = new FormulaSensorItem[] { };
                    return;
                }

                // With equal lengths, the new array is accepted position by position only when
                // each slot keeps the same null or non-null state and the same sensor type and
                // number. The sensor objects are replaced and the names kept; any mismatch falls
                // through to the matching below.
                if (value.Length == (FormulaItems?.Length ?? 0))
                {
                    bool isValid = true;
                    var lst = new List<FormulaSensorItem>();
                    for (int i = 0; i < FormulaItems.Length; i++)
                    {

                        var item = FormulaItems[i];
                        var sensorData = value[i];
                        if (item?.Sensor == null && sensorData == null)
                        {
                            lst.Add(new FormulaSensorItem() { Sensor = null, ParameterName = item.ParameterName });
                        }
                        else if (item?.Sensor != null && sensorData != null)
                        {
                            if (sensorData.SensorType != item.Sensor.SensorType || sensorData.Number != item.Sensor.Number)
                            {
                                isValid = false;
                                break;
                            }
                            lst.Add(new FormulaSensorItem() { Sensor = sensorData, ParameterName = item.ParameterName });
                        }
                        else
                        {
                            isValid = false;
                            break;
                        }
                    }
                    if (isValid)
                    {
                        FormulaItems = lst.ToArray();
                        return;
                    }
                }

                List<FormulaSensorItem> dst = new List<FormulaSensorItem>();
                foreach (var item in value)
                {
                    // Each new sensor takes the name of the first existing item with the same
                    // number and type, or null if none matches. Items [A:"x", B:"y"] relinked as
                    // [B, A] fail the positional check, and this lookup gives B "y" and A "x".
                    var paramNameToAssign = FormulaItems?.FirstOrDefault(x => item != null && x != null && x.Sensor != null && x.Sensor.Number == item.Number && x.Sensor.SensorType == item.SensorType)?.ParameterName;
                    dst.Add(new FormulaSensorItem() { Sensor = item, ParameterName = paramNameToAssign });
                }
                FormulaItems = dst.ToArray();
            }
        }
        #endregion
    }
}
