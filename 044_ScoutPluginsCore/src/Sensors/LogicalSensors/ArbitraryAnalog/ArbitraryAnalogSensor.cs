/*
 * Defines a logical analog sensor whose reading is described by a text formula over child sensors,
 * each tied to a parameter name through a FormulaSensorItem. FormulaItems is the state everything
 * shares. LinkedSensors rebuilds it from a sensor list and tries to keep the existing names.
 * SerializeSettings stores those names as one semicolon-joined string, and DeserializeSettings
 * puts them back onto the existing items by position, so the items must already be in place before
 * settings are read. The formula is parsed on demand, and child lists are exposed through
 * IComplexComposeSensor for dependency analysis. A static flag sits alongside the sensor.
 */
using System.Linq;
using System.Text;
using System.Collections.Generic;
using Scout.Plugins.Core.Sensors.Base;
using Scout.Plugins.Core.Devices;
using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.Sensors.LogicalSensors.ArbitraryAnalog
{
    /// <summary>
    /// Public static field that is not readonly, so changing it affects every sensor in the process
    /// at once; it starts as false.
    /// </summary>
    public static class ArbitrarySensorConfig
    {
        /// <summary>
        /// Признак того, что пользователю разрешено редактирование формул
        /// </summary>
        public static bool IsEnabled = false;
    }

    public class ArbitraryAnalogSensor : LogicalSensor<double>, IArbitrarySensor, IComplexComposeSensor
    {
        public ArbitraryAnalogSensor()
        {
            // Starts with an empty array so that loops over FormulaItems which have no null check,
            // such as those in GetAllChildSensors and DeserializeSettings, work on a fresh
            // instance.
            FormulaItems = new FormulaSensorItem[0];
        }
        #region IComplexComposeSensor
        /// <summary>
        /// Collects the sensor of each item in FormulaItems order, skipping null items and null
        /// sensors.
        /// </summary>
        public List<Sensor> GetAllChildSensors()
        {
            var result = new List<Sensor>();
            foreach (var i in FormulaItems)
            {
                if (i?.Sensor != null)
                {
                    result.Add(i.Sensor);
                }
            }
            return result;
        }

        /// <summary>
        /// Keeps only the children that are themselves complex sensors.
        /// ComplexSensorsGraphAnalyzer.Convert calls this to find formula-to-formula dependencies.
        /// </summary>
        public List<IComplexComposeSensor> GetChildComplexSensors()
        {
            var result = new List<IComplexComposeSensor>();
            foreach (var i in FormulaItems)
            {
                if (i.Sensor is IComplexComposeSensor)
                {
                    var complexSensor = i.Sensor as IComplexComposeSensor;
                    if (complexSensor != null)
                    {
                        result.Add(complexSensor);
                    }
                }
            }
            return result;
        }
        public FormulaSensorItem[] GetFormulaItems()
        {
            return FormulaItems;
        }
        /// <summary>
        /// This definition, built from sensor type and Number, is the key that
        /// ComplexSensorsGraphAnalyzer uses to identify the sensor.
        /// </summary>
        public SensorDefinition GetSensorDefinition()
        {
            return new SensorDefinition(SensorType, Number, SensorValueFormat.Value);
        }
        public ClrType GetClrType()
        {
            return ClrType;
        }
        #endregion
        #region IArbitrarySensor
        public string IndividualName { get; set; }
        public string MeasureName { get; set; }
        public string Formula { get; set; }
        public FormulaSensorItem[] FormulaItems { get; set; }
        #endregion
        public override SensorType SensorType { get { return SensorType.ArbitraryAnalog; } }
        /// <summary>
        /// This class computes no value from device data itself, so both GetValue and GetRawValue
        /// return null.
        /// </summary>
        public override double? GetValue(IDeviceData data)
        {
            return null;
        }
        public override double? GetRawValue(IDeviceData data)
        {
            return null;
        }
        /// <summary>
        /// Any exception thrown while parsing is swallowed and returns null, so callers must treat
        /// null as an unusable formula.
        /// </summary>
        public ExpressionTree CreateFormulaExpressionTree()
        {
            try
            {
                var parser = new AnalogFormulaParser();
                return parser.Parse(Formula);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// Null gives an empty string. Other values get one decimal place in the current culture:
        /// 3.14159 gives 3.1 and 2 gives 2.0.
        /// </summary>
        public override string GetDisplayText(double? value)
        {
            if (!value.HasValue)
            {
                return string.Empty;
            }
            return string.Format("{0:0.0}", value.Value);
        }
        /// <summary>
        /// Starts from a copy of the base settings. Keys written below replace any base entry that
        /// has the same name.
        /// </summary>
        public override IDictionary<string, string> SerializeSettings()
        {
            var result = new Dictionary<string, string>(base.SerializeSettings());
            // A null item still adds its separator, so positions stay aligned. For example, items
            // named a, a null item, then c give "a;;c", which DeserializeSettings splits back by
            // index.
            var paramNamesSb = new StringBuilder();
            var isFirst = true;
            foreach (var i in FormulaItems ?? (new FormulaSensorItem[0]))
            {
                if (!isFirst)
                {
                    paramNamesSb.Append(';');
                }
                isFirst = false;
                if (i != null)
                {
                    paramNamesSb.Append(i.ParameterName);
                }
            }
            result["itm_nms"] = paramNamesSb.ToString();
            // Null values are left out rather than stored. The measure name and the formula are
            // trimmed; the individual name is not.
            if (IndividualName != null)
            {
                result["us_name"] = IndividualName;
            }
            if (MeasureName != null)
            {
                result["msre_nm"] = MeasureName.Trim();
            }
            if (Formula != null)
            {
                result["frmla"] = Formula.Trim();
            }
            return result;
        }

        public override void DeserializeSettings(IDictionary<string, string> data)
        {
            base.DeserializeSettings(data);
            // The base class receives the dictionary before this null check.
            if (data == null)
            {
                return;
            }
            // Names are applied by index to items that already exist; nothing is created, and
            // extra names or items are ignored. For example, "x;y;z" with two items sets only x
            // and y.
            if (data.ContainsKey("itm_nms"))
            {
                var paramsString = data["itm_nms"];
                var paramNames = paramsString.Split(';');
                for (var i = 0; i < paramNames.Length && i< FormulaItems.Length; i++)
                {
                    if (FormulaItems[i] != null)
                    {
                        FormulaItems[i].ParameterName = paramNames[i];
                    }
                }
            }
            // A missing key leaves the current value untouched, so reading settings merges over
            // existing state.
            if (data.ContainsKey("us_name"))
            {
                IndividualName = data["us_name"];
            }
            if (data.ContainsKey("msre_nm"))
            {
                MeasureName = data["msre_nm"];
            }
            if (data.ContainsKey("frmla"))
            {
                Formula = data["frmla"];
            }
        }

        /// <summary>
        /// The getter returns the sensor of each non-null item, null sensors included, so its
        /// length can differ from GetAllChildSensors.
        /// </summary>
        public override Sensor[] LinkedSensors
        {
            get
            {
                var result = new List<Sensor>();
                foreach (var item in (FormulaItems ?? (new FormulaSensorItem[0])))
                {
                    if (item != null)
                    {
                        result.Add(item.Sensor);
                    }
                }
                return result.ToArray();
            }
            // The setter rebuilds FormulaItems from the new sensors and keeps earlier parameter
            // names where it can.
            set
            {
                // A null or empty list clears every item along with its name.
                if (value == null || value.Length == 0)
                {
                    FormulaItems = new FormulaSensorItem[0];
                    return;
                }
                // When the count is unchanged, old and new sensors are first compared position by
                // position.
                var isChanged = value.Length != (FormulaItems?.Length ?? 0);
                if (!isChanged)
                {
                    //check all collection contains same parameters
                    var allSensorsIsChanged = false;
                    var newItems = new List<FormulaSensorItem>();
                    for (var i=0; i < FormulaItems.Length; i++)
                    {
                        var formulaSensorItem = FormulaItems[i];
                        var newSensor = value[i];
                        // If both the old and the new sensor are null at the same position, the
                        // slot keeps its old name.
                        if ((formulaSensorItem?.Sensor == null) && (newSensor == null))
                        {
                            newItems.Add(new FormulaSensorItem
                            {
                                Sensor = null,
                                ParameterName = formulaSensorItem.ParameterName
                            });
                            continue;
                        }
                        // A null on one side only, or a different type or number at the same
                        // position, abandons the positional match in favour of the lookup below.
                        if ((formulaSensorItem?.Sensor == null) || (newSensor == null))
                        {
                            allSensorsIsChanged = true;
                            break;
                        }
                        if ((newSensor.SensorType != formulaSensorItem.Sensor.SensorType)
                            || (newSensor.Number != formulaSensorItem.Sensor.Number))
                        {
                            allSensorsIsChanged = true;
                            break;
                        }
                        // If type and number match, the new sensor object takes the old name. For
                        // example, an old item (temp, 1) named "t" paired with a new (temp, 1)
                        // keeps "t".
                        newItems.Add(new FormulaSensorItem
                        {
                            Sensor = newSensor,
                            ParameterName = formulaSensorItem.ParameterName
                        });
                    }
                    if (!allSensorsIsChanged)
                    {
                        FormulaItems = newItems.ToArray();
                        return;
                    }
                }
                // General path: each new sensor takes the name of the first old item with the same
                // number and type, or null if there is none. For example, old [x→A, y→B] with new
                // [B, A, C] gives [B as y, A as x, C unnamed]. If one sensor appears twice, both
                // copies get the same name.
                var newFormulaSensorItems = new List<FormulaSensorItem>();
                foreach (var item in value)
                {
                    var paramName = FormulaItems?.FirstOrDefault(
                        x =>
                            (x?.Sensor != null) && (item != null) && (x.Sensor.Number == item.Number) &&
                            (x.Sensor.SensorType == item.SensorType))?.ParameterName;
                    newFormulaSensorItems.Add(new FormulaSensorItem
                    {
                        Sensor = item,
                        ParameterName = paramName
                    });
                }
                FormulaItems = newFormulaSensorItems.ToArray();
            }
        }
    }
}
