/*
 * Defines the base of every sensor: identity by number and type, name, description and enabled
 * flag, flat string settings, and conversion of typed readings into SensorValue records. The
 * generic Sensor<T> fixes the value type and seals GetSensorValue, GetSensorRawValue and
 * GetDisplayText(SensorValue). Subclasses therefore only supply GetValue, GetRawValue and, if they
 * want, GetDisplayText(T?). ClrType is derived lazily from ValueType and stamped into every
 * SensorValue the generic class builds.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Devices;
using Scout.Plugins.Core.NavigationValidation;
using Scout.Plugins.Core.Sensors.Base;
using Scout.Plugins.Core.Sensors.LogicalSensors.Altitude;
using Scout.Plugins.Core.Sensors.LogicalSensors.Angle;
using Scout.Plugins.Core.Sensors.LogicalSensors.Power;
using Scout.Plugins.Core.Sensors.LogicalSensors.SateliteCount;
using Scout.Plugins.Core.Sensors.LogicalSensors.Speed;

namespace Scout.Plugins.Core.Sensors.Base
{
	public abstract class Sensor : ISensor, IEquatable<Sensor>
	{
		/// <summary>
		/// Cached result of ClrType; 0 means not yet computed, so a lookup that yields 0 is
		/// repeated on each read.
		/// </summary>
		private ClrType _clrType;
		private Type _underlyingType;

		public abstract Type ValueType { get; }
		public abstract SensorType SensorType { get; }

		public abstract SensorValue? GetSensorValue(IDeviceData data);
		public abstract SensorValue? GetSensorRawValue(IDeviceData data);

		public ushort Number { get; set; }

		public virtual string Name { get; set; }

		public virtual string Description { get; set; }

		public bool IsEnabled { get; set; }

		public ClrType ClrType
		{
			get
			{
				if (_clrType == 0)
				{
					_clrType = ClrTypeHelper.GetClrType(UnderlyingType);
				}
				
				return _clrType;
			}
		}
		
		private Type UnderlyingType
		{
			get
			{
				return _underlyingType ?? (_underlyingType = GetUnderlyingType(ValueType));
			}
		}
		
		/// <summary>
		/// Enums are reduced to their underlying integral type, so an enum value type backed by int
		/// maps like int; other types pass unchanged.
		/// </summary>
		private static Type GetUnderlyingType(Type originalType)
		{
			var type = originalType;
			if (type.IsEnum)
			{
				type = Enum.GetUnderlyingType(type);
			}

			return type;
		}

		protected Sensor()
		{
			IsEnabled = true;
		}

		/// <summary>
		/// Keys are short fixed tags; Number and IsEnabled use invariant culture so the strings
		/// read back the same on any locale, and null texts become empty.
		/// </summary>
		public virtual IDictionary<string, string> SerializeSettings()
		{
			return new Dictionary<string, string>
					   {
						   { "numb", Number.ToString(CultureInfo.InvariantCulture)},
						   { "name", Name ?? String.Empty},
						   { "desc", Description ??  String.Empty},
						   { "enbl", IsEnabled.ToString(CultureInfo.InvariantCulture)}
					   };
		}

		/// <summary>
		/// Resets every field first, so a missing key leaves Number 0 and IsEnabled false, not the
		/// constructor's true; Convert throws on a value that is not a valid ushort or bool.
		/// </summary>
		public virtual void DeserializeSettings(IDictionary<string, string> data)
		{
			Number = 0;
			Name = String.Empty;
			Description = string.Empty;
			IsEnabled = false;

			if (data.ContainsKey("numb"))
			{
				Number = Convert.ToUInt16(data["numb"]);
			}

			// The name is read back only for analog, discrete and digital sensors; other sensors
			// keep the empty name assigned above.
			if (this is AnalogSensor || this is DiscreteSensor || this is DigitalSensor)
			{
				if (data.ContainsKey("name"))
				{
					Name = data["name"];	
				}
			}

			if (data.ContainsKey("desc"))
			{
				Description = data["desc"];
			}

			if (data.ContainsKey("enbl"))
			{
				IsEnabled = Convert.ToBoolean(data["enbl"]);
			}
		}

		/// <summary>
		/// By default a sensor has no links: the getter returns a fresh empty array and the setter
		/// discards what it receives.
		/// </summary>
		virtual public Sensor[] LinkedSensors
		{
			get { return new Sensor[0]; }
			set
			{}
		}

		public SensorDefinition GetDefinition()
		{
			return new SensorDefinition(SensorType, Number, SensorValueFormat.Value);
		}

		/// <summary>
		/// Equality is by Number and SensorType only, not by reference.
		/// </summary>
		public bool Equals(Sensor other)
		{
			return other.Number == Number && other.SensorType == SensorType;
		}
		
		public virtual string GetDisplayText(SensorValue value)
		{
			return value.Value != null
				? value.Value.ToString() : String.Empty;
		}
	}

	/// <summary>
	/// Typed base: ValueType is typeof(T), and the sealed wrappers turn a null reading into a null
	/// SensorValue, otherwise into one tagged Value or RawValue with the cached ClrType.
	/// </summary>
	public abstract class Sensor<T> : Sensor where T : struct
	{
		public abstract T? GetValue(IDeviceData data);
		public abstract T? GetRawValue(IDeviceData data);

		public sealed override Type ValueType
		{
			get
			{
				return typeof (T);
			}
		}
		
		public sealed override SensorValue? GetSensorValue(IDeviceData data)
		{
			var val = GetValue(data);
			if (!val.HasValue)
				return null;
			return new SensorValue(SensorType, Number, SensorValueFormat.Value, ClrType, val);
		}

		public sealed override SensorValue? GetSensorRawValue(IDeviceData data)
		{
			var val = GetRawValue(data);
			if (!val.HasValue)
				return null;
			return new SensorValue(SensorType, Number, SensorValueFormat.RawValue, ClrType, val);
		}

		public T? GetValue(SensorValue value)
		{
			return GetValue<T>(value);
		}
		 
		protected static TValue? GetValue<TValue>(SensorValue value) where TValue : struct
		{
			return value.GetValue<TValue>();
		}

		public virtual string GetDisplayText(T? value)
		{
			if (!value.HasValue)
				return string.Empty;
			// Doubles use the custom format " 0.0", so 12.34 shows as " 12.3" with a leading
			// space; other types use ToString.
			if (typeof(T) == typeof(double))
				return string.Format("{0: 0.0}", value.Value as IFormattable);
			return value.ToString();
		}
		
		public sealed override string GetDisplayText(SensorValue value)
		{
			if (value.Value == null)
				return base.GetDisplayText(value);
			// If the boxed value is not a T, the cast yields null and the base ToString text is
			// shown instead.
			var val = value.Value as T?;
			return val != null ? GetDisplayText(val) : base.GetDisplayText(value);
		}

	}
}
