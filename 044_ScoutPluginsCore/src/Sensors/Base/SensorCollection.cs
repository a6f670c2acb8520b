/*
 * Keeps the configured list of sensors next to five built-in sensors (speed, power, altitude,
 * angle, satellite count) that Init creates and, except power, wires to the shared
 * NavigationValidator. Lookups search the list first and then the built-in ones. Serialize writes
 * the list as an XML sensors element, one sensor element per entry with id, numeric type,
 * semicolon-separated links and each setting as an attribute. Deserialize rebuilds the list from
 * that XML in two passes so links can point to sensors defined later. Init runs in every
 * constructor and again at the start of Deserialize, which replaces the built-in instances.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Linq;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.NavigationValidation;
using Scout.Plugins.Core.Sensors.LogicalSensors.Altitude;
using Scout.Plugins.Core.Sensors.LogicalSensors.Angle;
using Scout.Plugins.Core.Sensors.LogicalSensors.Power;
using Scout.Plugins.Core.Sensors.LogicalSensors.SateliteCount;
using Scout.Plugins.Core.Sensors.LogicalSensors.Speed;

namespace Scout.Plugins.Core.Sensors.Base
{
	[DataContract]
	public class SensorCollection
	{
		private List<Sensor> _sensors;

		public IList<Sensor> Sensors
		{
			get
			{
				return _sensors;
			}
			set
			{
				// The setter copies the given sequence into a new list, so later changes to the
				// caller's collection do not show here.
				_sensors = new List<Sensor>(value);
			}
		}
		
		public void AddSensor(Sensor sensor)
		{
			_sensors.Add(sensor);
		}

		/// <summary>
		/// A null sequence is ignored; null elements inside it are stored, and the lookups skip
		/// them.
		/// </summary>
		public void AddSensors(IEnumerable<Sensor> sensors)
		{
			if (sensors == null)
				return;
			
			_sensors.AddRange(sensors);
		}

		public void RemoveSensor(Sensor sensor)
		{
			_sensors.Remove(sensor);
		}

		/// <summary>
		/// Matches by the ILogicalSensor interface, while the typed filters below match by class
		/// with as, so subclasses are included; only the list is searched, not the built-in
		/// sensors.
		/// </summary>
		public Sensor[] GetLogicalSensors()
		{
			var res = new List<Sensor>(Sensors.Count);
			foreach (var sensor in Sensors)
			{
				if (sensor is ILogicalSensor)
					res.Add(sensor);
			}
			return res.ToArray();
		}
		
		public AnalogSensor[] GetAnalogSensors()
		{
			var res = new List<AnalogSensor>(Sensors.Count);
			foreach (var sensor in Sensors)
			{
				var analog = sensor as AnalogSensor;
				if (analog != null)
					res.Add(analog);
			}
			return res.ToArray();
		}

		public DiscreteSensor[] GetDiscreteSensors()
		{
			var res = new List<DiscreteSensor>(Sensors.Count);
			foreach (var sensor in Sensors)
			{
				var discrete = sensor as DiscreteSensor;
				if (discrete != null)
					res.Add(discrete);
			}
			return res.ToArray();
		}

		public DigitalSensor[] GetDigitalSensors()
		{
			var res = new List<DigitalSensor>(Sensors.Count);
			foreach (var sensor in Sensors)
			{
				var digital = sensor as DigitalSensor;
				if (digital != null)
					res.Add(digital);
			}
			return res.ToArray();
		}

		/// <summary>
		/// Always five entries in this order; they are the built-in instances, not members of the
		/// list.
		/// </summary>
		public Sensor[] GetBaseSensors()
		{
			return new Sensor[]
			{
				SpeedSensor,
				PowerSensor,
				AltitudeSensor,
				AngleSensor,
				SateliteCountSensor
			};
		}

		public SpeedSensor SpeedSensor { get; private set; }
		public PowerSensor PowerSensor { get; private set; }
		public AltitudeSensor AltitudeSensor { get; private set; }
		public AngleSensor AngleSensor { get; private set; }
		public SateliteCountSensor SateliteCountSensor { get; private set; }
		public NavigationValidator NavigationValidator { get; }

		public SensorCollection(NavigationValidationOptions navigationValidation)
			: this(new NavigationValidator(navigationValidation))
		{
		}
		
		public SensorCollection(NavigationValidationOptions navigationValidation, IEnumerable<Sensor> sensors)
			: this(new NavigationValidator(navigationValidation), sensors)
		{
		}

		public SensorCollection(NavigationValidator navigationValidator)
		{
			NavigationValidator = navigationValidator;
			Init();
		}
		
		public SensorCollection(NavigationValidator navigationValidation, IEnumerable<Sensor> sensors)
			: this(navigationValidation)
		{
			if (sensors == null)
				return;
			
			_sensors.AddRange(sensors);
		}

		/// <summary>
		/// Starts an empty list and fresh built-in sensors; every built-in sensor except power
		/// shares this collection's validator.
		/// </summary>
		private void Init()
		{
			_sensors = new List<Sensor>();
			
			SpeedSensor = new SpeedSensor()
			{
				NavigationValidator = NavigationValidator
			};
			
			PowerSensor = new PowerSensor();
			
			AltitudeSensor = new AltitudeSensor
			{
				NavigationValidator = NavigationValidator
			};

			AngleSensor = new AngleSensor
			{
				NavigationValidator = NavigationValidator
			};

			SateliteCountSensor = new SateliteCountSensor
			{
				NavigationValidator = NavigationValidator
			};
		}

		/// <summary>
		/// Ids are 1, 2, 3 and so on in list order; the built-in speed, power and altitude sensors
		/// get fixed names so links to them survive a round trip, while angle and satellite count
		/// get no id.
		/// </summary>
		public string Serialize()
		{
			var ids = new Dictionary<Sensor, string>();
			
			var idc = 1;
			foreach (var sensor in Sensors)
			{
				ids[sensor] = idc.ToString(CultureInfo.InvariantCulture);
				idc++;
			}
			
			ids[SpeedSensor] = "speed";
			ids[PowerSensor] = "power";
			ids[AltitudeSensor] = "alt";

			var doc = new XDocument();
			var root = new XElement("sensors");
			doc.Add(root);
			
			foreach (var sensor in Sensors)
			{
				var id = ids[sensor];
				if (id == null)
					continue;
				var elem = new XElement("sensor");
				
				elem.Add(new XAttribute("id", id));
				elem.Add(new XAttribute("type", (((ushort)sensor.SensorType)).ToString(CultureInfo.InvariantCulture)));
				
				var links = new System.Text.StringBuilder();
				// Each link becomes the target's id, or "#" for a null, Unknown-type or unlisted
				// target, so slot positions are kept: a first link to the entry with id 3 and a
				// null second link give "3;#".
				foreach (var linked in sensor.LinkedSensors ?? new Sensor[0])
				{
					if (links.Length > 0)
						links.Append(';');
					String linkId;
					if (linked != null && linked.SensorType != SensorType.Unknown && ids.TryGetValue(linked, out linkId))
						links.Append(linkId);
					else
						links.Append("#");
				}
				elem.Add(new XAttribute("links", links));
				
				// Settings are added as extra attributes next to id, type and links; pairs with a
				// null key or value are left out.
				var settings = sensor.SerializeSettings();
				foreach (var pair in settings ?? new Dictionary<string, string>(0))
				{
					if (pair.Key != null && pair.Value != null)
						elem.Add(new XAttribute(pair.Key, pair.Value));
				}

				root.Add(elem);
			}

			return doc.ToString();
		}

		public void Deserialize(string data)
		{
			// Init runs before the empty-input check, so even empty data clears the list and
			// replaces the built-in sensors, and references to the old ones go stale.
			Init();
			
			if (String.IsNullOrEmpty(data))
				return;

			var sensors = new Dictionary<string, Sensor>();
			
			var deferredLinks = new Dictionary<Sensor, string[]>();
			var deferredSettings = new Dictionary<Sensor, Dictionary<string, string>>();

			// XDocument.Parse throws on malformed XML; a document whose root is not sensors leaves
			// the collection empty.
			var root = XDocument.Parse(data).Element("sensors");
			
			if (root == null)
				return;
			
			foreach (var elem in root.Elements())
			{
				var typeAttr = elem?.Attribute("type");
				if (typeAttr == null)
					continue;

				// The type attribute must be an integer or Convert throws; Number is set later
				// from the numb setting in the second pass.
				var sensorType = (SensorType)Convert.ToInt32(typeAttr.Value);
				var sensor = SensorManager.Instance.CreateSensor(sensorType, 0);

				// Created sensors otherwise would have no validator; speed, altitude, angle and
				// satellite-count types receive one here.
				if (sensor is SpeedSensor)
				{
					(sensor as SpeedSensor).NavigationValidator = NavigationValidator;
				}
				
				if (sensor is AltitudeSensor)
				{
					(sensor as AltitudeSensor).NavigationValidator = NavigationValidator;
				}
				
				if (sensor is AngleSensor)
				{
					(sensor as AngleSensor).NavigationValidator = NavigationValidator;
				}
				
				if (sensor is SateliteCountSensor)
				{
					(sensor as SateliteCountSensor).NavigationValidator = NavigationValidator;
				}
				
				if (sensor == null)
					continue;

				// Only elements with type, id and links attributes join the list; an element with
				// an id but no links can still be a link target through the sensors map.
				var idAttr = elem.Attribute("id");
				if (idAttr == null)
					continue;
				var id = idAttr.Value;
				
				sensors[id] = sensor;

				var links = elem.Attribute("links");
				if (links == null)
					continue;
				
				deferredLinks[sensor] = links.Value.Split(';');
				
				// Every attribute, including id, type and links, goes into the settings map;
				// DeserializeSettings picks out only the keys it knows.
				var settings = new Dictionary<string, string>();
				foreach (var attr in elem.Attributes())
				{
					if (attr == null)
						continue;
					settings[attr.Name.LocalName] = attr.Value;
				}
				deferredSettings[sensor] = settings;

				_sensors.Add(sensor);
			}

			// Added after the first pass, so these names always resolve to the new built-in
			// sensors even if an element used the same id.
			sensors["speed"] = SpeedSensor;
			sensors["power"] = PowerSensor;
			sensors["alt"] = AltitudeSensor;
			
			// Second pass: links are resolved only now, when every id is known, and settings are
			// applied after the links are set.
			foreach (var sensor in Sensors)
			{
				if (sensor == null)
					continue;

				string[] links;

				if (deferredLinks.TryGetValue(sensor, out links) && links != null)
				{
					var unusedSensors = new List<Sensor>(links.Length);
					foreach (var linkId in links)
					{
						// Blank or "#" entries and unknown ids become null slots, so "3;#" yields
						// the sensor with id 3 followed by null.
						if (String.IsNullOrWhiteSpace(linkId) || linkId == "#")
						{
							unusedSensors.Add(null);
						}
						else
						{
							Sensor linkedSensor;
							unusedSensors.Add(sensors.TryGetValue(linkId, out linkedSensor) ? linkedSensor : null);
						}
					}
					sensor.LinkedSensors = unusedSensors.ToArray();
				}
				else
				{
					sensor.LinkedSensors = new Sensor[0];
				}

				Dictionary<string, string> settings;
				if (deferredSettings.TryGetValue(sensor, out settings) && settings != null)
					sensor.DeserializeSettings(settings);
			}
		}

		/// <summary>
		/// Returns the first match, list before built-in sensors; a null number matches any number.
		/// </summary>
		public Sensor GetSensor(SensorType sensorType, ushort? sensorNumber = null)
		{
			foreach (var sensor in Sensors)
			{
				if (sensor != null && sensor.SensorType == sensorType)
					if (!sensorNumber.HasValue || sensor.Number == sensorNumber.Value)
						return sensor;
			}
			
			foreach (var sensor in GetBaseSensors())
			{
				if (sensor != null && sensor.SensorType == sensorType)
					if (!sensorNumber.HasValue || sensor.Number == sensorNumber.Value)
						return sensor;
			}

			return null;
		}

		public Sensor GetSensor(SensorDefinition sensorDefinition)
		{
			return GetSensor(sensorDefinition.SensorType, sensorDefinition.SensorNumber);
		}

		/// <summary>
		/// Matches by runtime type, so asking for a base class returns the first subclass instance
		/// found.
		/// </summary>
		public T GetSensor<T>() where T:Sensor
		{
			foreach (var sensor in Sensors)
			{
				if (sensor is T)
				{
					return sensor as T;
				}
			}
			
			foreach (var sensor in GetBaseSensors())
			{
				if (sensor is T)
				{
					return sensor as T;
				}
			}

			return null;
		}

		public Sensor[] GetSensors(SensorDefinition sensorDefinition)
		{
			return GetSensors(sensorDefinition.SensorType, sensorDefinition.SensorNumber);
		}

		/// <summary>
		/// Collects every match, list entries first and built-in sensors after them.
		/// </summary>
		public Sensor[] GetSensors(SensorType sensorType, ushort? sensorNumber = null)
		{
			var res = new List<Sensor>();
			
			foreach (var sensor in Sensors)
			{
				if (sensor != null && sensor.SensorType == sensorType)
					if (!sensorNumber.HasValue || sensor.Number == sensorNumber.Value)
						res.Add(sensor);
			}

			foreach (var sensor in GetBaseSensors())
			{
				if (sensor != null && sensor.SensorType == sensorType)
					if (!sensorNumber.HasValue || sensor.Number == sensorNumber.Value)
						res.Add(sensor);
			}

			return res.ToArray();
		}
	}
}
