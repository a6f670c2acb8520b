using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using Scout.Infrastructure;
using Scout.Infrastructure.Calculation;
using Scout.Plugins.Core.Calculation.Fuel;
using Scout.Plugins.Core.Devices;
using Scout.Plugins.Core.Sensors.Base;


namespace Scout.Plugins.Core.Sensors.LogicalSensors.FuelFlow
{
	/// <summary>
	/// Описывает элемент логического сенсора, который 
	/// участвующий в формировании данных логического сенсора.
	/// </summary>
	public class FuelFlowSensorItem
	{
		public FuelFlowSensorItem(Sensor sensor = null)
		{
			Sensor = sensor;
			IsEnabled = true;
		}

		/// <summary>
		/// Физический сенсор, данные которого являются источником данных.
		/// </summary>
		public Sensor Sensor { get; set; }

		/// <summary>
		/// Значение, которое указывает, будут ли данные
		/// учавствовать в формировании данных логического сенсора.
		/// </summary>
		public bool IsEnabled { get; set; }

		/// <summary>
		/// Флаг, указывающий, что данные потока прямые (false) или обратные (true).
		/// </summary>
		/// <remarks>
		/// Если Истина, то данные участвуют со знаком минус.
		/// </remarks>
		public bool IsReturnFlow { get; set; }

		/// <summary>
		/// Количество импульсов на литер, указывающее коэффициент пересчета
		/// значения, считанного с датчика-таходрома, в объем топлива.
		/// </summary>
		public double ImpulseCountByLiter { get; set; }

		public string Serialize()
		{
			// Parts are joined with ':' and items with ';', so a culture whose decimal or group
			// separator uses either character would break parsing. The impulse count is written
			// with the current UI culture, not the invariant culture.
			return String.Join(":", new[]
				{
					IsEnabled.ToString(),
					IsReturnFlow.ToString(),
					ImpulseCountByLiter.ToString(Thread.CurrentThread.CurrentUICulture),
				}
			);
		}

		public void Deserialize(string data)
		{
			if (String.IsNullOrWhiteSpace(data)) return;

			var parts = data.Split(':');

			if (parts.Length >= 1) IsEnabled = Convert.ToBoolean(parts[0]);

			if (parts.Length >= 2) IsReturnFlow = Convert.ToBoolean(parts[1]);

			if (parts.Length >= 3) ImpulseCountByLiter = ConvertHelper.ParseToDouble(parts[2]);
		}
	}

	/// <summary>
	/// Сенсор вычисляющий расход топлива на основе потока данных аналогового сенсора.
	/// </summary>
	public class FuelFlowSensor : LogicalSensor<double>
	{
		/// <summary>
		/// Both fields are volatile so the lazily built calculator can be read from other threads;
		/// setting the metadata drops the cached calculator so it is rebuilt with the new metadata.
		/// </summary>
		private volatile FuelMetadata _fuelMetadata;

		private volatile IFuelCalculator _fuelCalculator;

		public FuelFlowSensor()
		{
			Items = new FuelFlowSensorItem[0];
		}

		/// <summary>
		/// Тип сенсора.
		/// </summary>
		public override SensorType SensorType
		{
			get { return SensorType.FuelFlow; }
		}

		/// <summary>
		/// Массив элементов данного логического сенсора.
		/// Список элементов фиксирован и элементы вычисляются по порядку их в массиве.
		/// </summary>
		public FuelFlowSensorItem[] Items { get; set; }

		/// <summary>
		/// Значение, которое указывает, что значения
		/// сенсора нужно пересчитать с учетом плотности.
		/// </summary>
		public bool UseFuelDensity { get; set; }

		/// <summary>
		/// Плотность топлива.
		/// </summary>
		public double FuelDensity { get; set; }

		/// <summary>
		/// Метаинформация для вычисления объема топлива.
		/// </summary>
		/// <remarks>
		/// Количество знаков после запятой.
		/// (Используется в контексте сенсора уровня топлива)
		/// </remarks>
		public FuelMetadata FuelMetadata
		{
			get
			{
				return _fuelMetadata;
			}
			set
			{
				_fuelMetadata = value;
				_fuelCalculator = null;
			}
		}

		/// <summary>
		/// Объект вычисляющий объемы топлива.
		/// </summary>
		public IFuelCalculator FuelCalculator
		{
			get
			{
				return _fuelCalculator ?? (_fuelCalculator = new CoreFuelCalculator(_fuelMetadata));
			}
		}

		/// <summary>
		/// Сенсоры, которые используются для вычисления
		/// </summary>
		public override Sensor[] LinkedSensors
		{
			get
			{
				var result = new List<Sensor>();

				// Entries whose Sensor is null are still added, so the result can hold null
				// sensors, but its positions do not match Items when Items contains null entries.
				foreach (var item in Items ?? new FuelFlowSensorItem[0])
				{
					if (item != null)
					{
						result.Add(item.Sensor);
					}
				}

				return result.ToArray();
			}

			set
			{
				var items = new List<FuelFlowSensorItem>();

				if (value == null)
				{
					Items = new FuelFlowSensorItem[0];
					return;
				}

				// Existing items are reused by position so their settings survive relinking. A
				// sensor that is not an AnalogSensor is dropped and the list closes up, so later
				// settings can shift onto other sensors. Existing items at reused positions must
				// not be null.
				var extItems = Items ?? new FuelFlowSensorItem[0];

				for (int i = 0; i < value.Length; i++)
				{
					var sensor = value[i];

					if (sensor != null && sensor is AnalogSensor)
					{
						if (i < extItems.Length)
						{
							var item = extItems[i];

							item.Sensor = sensor;

							items.Add(item);
						}
						else
						{
							items.Add(new FuelFlowSensorItem(sensor));
						}
					}
				}

				Items = items.ToArray();
			}
		}

		/// <summary>
		/// Получить значение сенсора из потока данных.
		/// Используется для обработки, предварительно закешированного, потока данных.
		/// </summary>
		/// <param name="data">Объект с данными</param>
		/// <returns>Значение или Null</returns>
		public override double? GetValue(IDeviceData data)
		{
			var items = Items;

			if (items == null) return null;

			var calculator = FuelCalculator;

			double sum = 0;

			bool calculated = false;

			foreach (var item in items)
			{
				// Если элемент не участвует в формировании сигнала - пропускаем его.
				if (item == null || !item.IsEnabled) continue;

				var sensor = item.Sensor as Sensor<double>;

				if (sensor == null) continue;

				var sensorValue = sensor.GetValue(data);

				if (sensorValue == null) continue;

				// Если коэффициент пересчета слишком мал - пропускаем элемент.
				if (item.ImpulseCountByLiter < 1e-8) continue;

				// Счет вычислен.
				calculated = true;

				// Return flow is subtracted. For example, a feed reading of 1000 at 100 impulses
				// per litre gives 10 L, and a return reading of 200 at 100 gives -2 L, so the sum
				// is 8 L.
				double itemVolume = (item.IsReturnFlow ? -sensorValue.Value : sensorValue.Value) / item.ImpulseCountByLiter;

				// Each item volume and each running sum are normalised, so the rounding happens at
				// every step rather than once at the end.
				sum = calculator.NormalizeFuelVolumeL(sum + calculator.NormalizeFuelVolumeL(itemVolume));
			}

			// Null means no item produced a value; zero means items were read but summed to zero.
			return calculated ? (double?)sum : null;
		}

		/// <summary>
		/// Получить значение сенсора из потока данных.
		/// Используется для обработки, необработанного в потоке данных.
		/// </summary>
		/// <param name="data">Объект с данными</param>
		/// <returns>Значение или Null</returns>
		public override double? GetRawValue(IDeviceData data)
		{
			var items = Items;

			if (items == null) return null;

			var calculator = FuelCalculator;

			double sum = 0;

			bool calculated = false;

			foreach (var item in items)
			{
				// Если элемент не участвует в формировании сигнала - пропускаем его.
				if (item == null || !item.IsEnabled) continue;

				var sensor = item.Sensor as Sensor<double>;

				if (sensor == null) continue;

				var sensorValue = sensor.GetRawValue(data);

				if (sensorValue == null) continue;

				// Если коэффициент пересчета слишком мал - пропускаем элемент.
				if (item.ImpulseCountByLiter < 1e-8) continue;

				// Счет вычислен.
				calculated = true;

				// The raw path divides by the impulse count like the cached path, so it sums
				// signed litres.
				double itemVolume = (item.IsReturnFlow ? -sensorValue.Value : sensorValue.Value) / item.ImpulseCountByLiter;

				sum = calculator.NormalizeFuelVolumeL(sum + calculator.NormalizeFuelVolumeL(itemVolume));
			}

			return calculated ? (double?)sum : null;
		}

		public override IDictionary<string, string> SerializeSettings()
		{
			// Сериализация параметров для Items.
			var itemStringBuilder = new StringBuilder();

			foreach (var item in (Items ?? new FuelFlowSensorItem[0]))
			{
				if (itemStringBuilder.Length > 0)
					itemStringBuilder.Append(';');

				if (item != null)
					itemStringBuilder.Append(item.Serialize());
			}

			var result = new Dictionary<string, string>(base.SerializeSettings())
				{
					{ "fuelflow_udens", UseFuelDensity.ToString() },
					{ "fuelflow_dens", FuelDensity.ToString(Thread.CurrentThread.CurrentUICulture) },
					{ "fuelflow_items", String.Join(";", new[] { itemStringBuilder.ToString() }) }
				};

			// Сериализация метаинформации.
			var metadata = FuelMetadata;
			if (metadata != null)
				result["fuel_meta"] = metadata.FuelAccuracyPlaceCount.ToString(CultureInfo.InvariantCulture);

			return result;
		}

		public override void DeserializeSettings(IDictionary<string, string> data)
		{
			base.DeserializeSettings(data);

			if (data == null) return;

			if (data.ContainsKey("fuelflow_udens"))
				UseFuelDensity = Convert.ToBoolean(data["fuelflow_udens"]);

			if (data.ContainsKey("fuelflow_dens"))
				FuelDensity = ConvertHelper.ParseToDouble(data["fuelflow_dens"]);

			// Десериализация Items
			if (data.ContainsKey("fuelflow_items"))
			{
				var parts = data["fuelflow_items"].Split(';');

				// Items are matched by position and are never created here, so LinkedSensors must
				// be set before settings are loaded. Extra parts are ignored.
				for (int i = 0; i < parts.Length && i < Items.Length; i++)
				{
					var item = Items[i];

					if (item != null) item.Deserialize(parts[i]);
				}
			}

			// Десериализация метаинформации.
			int accuracy;
			// An unparsable "fuel_meta" value is ignored and the current metadata is kept.
			if (data.ContainsKey("fuel_meta") &&
				int.TryParse(data["fuel_meta"], out accuracy))
			{
				FuelMetadata = new FuelMetadata(accuracy);
			}
		}

		public override string GetDisplayText(double? value)
		{
			return value == null ? String.Empty : String.Format("{0} {1}", value.Value, Properties.Resources.Sensors_FuelFlowMeasureUnit);
		}
	}
}
