/*
 * Combines the readings of several analog fuel probes into one fuel-volume value, and holds the
 * settings that go with that value. The LinkedSensors setter takes a flat sensor array. Slot 0 is
 * a boolean allowing sensor, slot 1 may be an accelerometer, and the remaining analog sensors
 * become Items, reusing old items by position; the getter rebuilds the same layout. GetValue and
 * GetRawValue add up the per-item readings through a normalizing calculator that is built lazily
 * from FuelMetadata and dropped whenever FuelMetadata is replaced. SerializeSettings and
 * DeserializeSettings move every setting through a string dictionary, with the custom settings and
 * the consumption-rate table packed by a nested binary serializer into Base64. Items must already
 * hold the probes before DeserializeSettings runs, or the per-item enable flags have nothing to
 * land on.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text;
using Scout.Infrastructure;
using Scout.Infrastructure.Calculation;
using Scout.Infrastructure.Logging;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Devices;
using Scout.Plugins.Core.Properties;
using Scout.Plugins.Core.Sensors.Base;
using Scout.Plugins.Core.Sensors.LogicalSensors.Acceleration;
using Scout.Plugins.Core.Calculation.Fuel;

namespace Scout.Plugins.Core.Sensors.LogicalSensors.FuelLevel
{
    /// <summary>
    /// Датчик уровня топлива.
    /// </summary>
    public class FuelLevelSensor : LogicalSensor<double>
    {
        #region Поля и Свойства
        #region Потокобезопасные кэш-поля

        /// <summary>
        /// Both cache fields are volatile because GetFuelCalculator reads and fills the calculator
        /// cache without a lock, and the FuelMetadata setter clears it from any thread.
        /// </summary>
        private volatile FuelMetadata _fuelMetadata;
        private volatile IFuelCalculator _fuelCalculator;

        #endregion //Потокобезопасные кэш-поля

        #region Константы

        /// <summary>
        /// Keys in the settings dictionary for the fuel type Guid and for the Base64-packed
        /// consumption-rate table.
        /// </summary>
        private const string FuelTypeSerializeAttributeName = "fuel_type";
        private const string FuelTypeSettingsSerializeAttributeName = "fuel_type_settings";

        /// <summary>
        /// Short names written in place of the three known tank type Guids; any other Guid is
        /// written in its ordinary string form.
        /// </summary>
        private const string MainTankName = "main";
        private const string AdditionalConsumerTankName = "ac";
        private const string FuelerTankName = "fueler";

        /// <summary>
        /// Интервал перехода датчика в разрешенное состояние по умолчанию (если не указан внешний датчик разрешения).
        /// </summary>
        public readonly TimeSpan DefaultAllowingTransitionInterval = TimeSpan.FromSeconds(60);

        #endregion //Константы

        #region Сериализация настроек

        /// <summary>
        /// Carries the key/value pairs of FuelCustomSettings to the binary serializer; a null
        /// dictionary becomes an empty read-only one, so Settings is never null once constructed.
        /// </summary>
        [Serializable]
        private sealed class FuelCustomSettingsDto
        {
            public FuelCustomSettingsDto(IReadOnlyDictionary<string, string> settings)
            {
                Settings = settings ??
                           new ReadOnlyDictionary<string, string>(new Dictionary<string, string>());
            }

            public IReadOnlyDictionary<string, string> Settings { get; private set; }
        }

        private static readonly CustomSettingsSerializer SettingsSerializer = new CustomSettingsSerializer();

        /// <summary>
        /// A single stateless instance handles two formats: the DTO as a nullable collection of
        /// string pairs, and the rate table prefixed by a version byte. It implements two Read
        /// methods that differ only in return type, so one of them has to be an explicit interface
        /// member.
        /// </summary>
        private sealed class CustomSettingsSerializer :
            ICustomReader<FuelCustomSettingsDto>, ICustomWriter<FuelCustomSettingsDto>,
            ICustomReader<Dictionary<FuelConsumptionRates, double>>, ICustomWriter<Dictionary<FuelConsumptionRates, double>>
        {
            /// <summary>
            /// Written before the rate table. A reader that finds any other byte returns an empty
            /// table and reads no further.
            /// </summary>
            private const byte ConsumptionVersion = 2;

            public FuelCustomSettingsDto Read(DeserializationStream stream)
            {
                return stream.ReadNullableClass(ReadFuelCustomSettingsDto);
            }

            private FuelCustomSettingsDto ReadFuelCustomSettingsDto(DeserializationStream stream)
            {
                // Pairs with a null key are dropped because a Dictionary cannot hold one. A later
                // duplicate key overwrites the earlier value.
                var vals = stream.ReadCollection(ReadKeyValuePair);

                var result = new Dictionary<string, string>(vals.Count);

                foreach (var val in vals)
                {
                    if (val.Key != null)
                        result[val.Key] = val.Value;
                }

                return new FuelCustomSettingsDto(new ReadOnlyDictionary<string, string>(result));
            }

            /// <summary>
            /// The key is read before the value, matching the order used by WriteKeyValuePair.
            /// </summary>
            private KeyValuePair<string, string> ReadKeyValuePair(DeserializationStream stream)
            {
                var key = stream.ReadString();
                var value = stream.ReadString();
                return new KeyValuePair<string, string>(key, value);
            }

            public void Write(SerializationStream stream, FuelCustomSettingsDto data)
            {
                stream.WriteNullableClass(data, WriteFuelCustomSettingsDto);
            }

            private void WriteFuelCustomSettingsDto(SerializationStream stream, FuelCustomSettingsDto data)
            {
                stream.WriteCollection(data.Settings, WriteKeyValuePair);
            }

            private static void WriteKeyValuePair(SerializationStream stream, KeyValuePair<string, string> data)
            {
                stream.Write(data.Key);
                stream.Write(data.Value);
            }

            /// <summary>
            /// Checks the version byte first. For example, a stream that starts with 1 instead of 2
            /// yields an empty dictionary rather than a misread table.
            /// </summary>
            Dictionary<FuelConsumptionRates, double> ICustomReader<Dictionary<FuelConsumptionRates, double>>.Read(DeserializationStream stream)
            {
                var version = stream.ReadByte();
                if (version != ConsumptionVersion)
                    return new Dictionary<FuelConsumptionRates, double>();

                return stream.ReadNullableClass(ReadConsumptionSettings);
            }

            private Dictionary<FuelConsumptionRates, double> ReadConsumptionSettings(DeserializationStream stream)
            {
                // A null length is taken as zero entries, giving an empty table.
                var length = stream.ReadLength() ?? 0;
                var result = new Dictionary<FuelConsumptionRates, double>(length);

                for (int i = 0; i < length; i++)
                {
                    // Each entry is the rate as one byte, cast straight back to the enum, followed
                    // by a double. The byte is not checked against the defined enum members.
                    var key = (FuelConsumptionRates)stream.ReadByte();
                    var val = stream.ReadDouble();
                    result[key] = val;
                }

                return result;
            }

            /// <summary>
            /// The layout is the version byte, then the nullable table of length, byte key and
            /// double value. It must stay in step with ReadConsumptionSettings.
            /// </summary>
            public void Write(SerializationStream stream, Dictionary<FuelConsumptionRates, double> data)
            {
                stream.Write(ConsumptionVersion);

                stream.WriteNullableClass(data, WriteConsumptionSettings);
            }

            public void WriteConsumptionSettings(SerializationStream stream, Dictionary<FuelConsumptionRates, double> data)
            {
                stream.WriteLength(data.Count);

                foreach (var pair in data)
                {
                    stream.Write((byte)pair.Key);
                    stream.Write(pair.Value);
                }
            }
        }

        /// <summary>
        /// For example, FuelTankTypeId.Main becomes "main", and an unknown Guid comes out as its
        /// own string.
        /// </summary>
        private string SerializeTankTypeValue(Guid tankTypeId)
        {
            if (tankTypeId == FuelTankTypeId.Main)
                return MainTankName;

            if (tankTypeId == FuelTankTypeId.AdditionalConsumer)
                return AdditionalConsumerTankName;

            if (tankTypeId == FuelTankTypeId.FuelerTank)
                return FuelerTankName;

            return tankTypeId.ToString();
        }

        /// <summary>
        /// Accepts the three short names or any parseable Guid. Anything else, including null,
        /// falls back to Main; for example "xyz" gives Main.
        /// </summary>
        private Guid DeserializeTankTypeValue(string value)
        {
            if (value == MainTankName)
                return FuelTankTypeId.Main;

            if (value == AdditionalConsumerTankName)
                return FuelTankTypeId.AdditionalConsumer;

            if (value == FuelerTankName)
                return FuelTankTypeId.FuelerTank;

            Guid result;
            if (Guid.TryParse(value, out result))
                return result;

            return FuelTankTypeId.Main;
        }

        /// <summary>
        /// A null settings object writes a null DTO. Any failure is logged and returns an empty
        /// string, which DeserializeCustomSettings then reads as default settings.
        /// </summary>
        private static string SerializeCustomSettings(FuelCustomSettings settings)
        {
            try
            {
                var objSettings = settings != null ? new FuelCustomSettingsDto(settings.Settings) : null;

                return CustomSerializer.Instance.Serialize(SettingsSerializer, objSettings).ToBase64String();
            }
            catch (Exception e)
            {
                LogManager.ExceptionLog.ErrorException("Сбой при записи кастомных настроек датчика уровня топлива", e);
                return String.Empty;
            }
        }

        /// <summary>
        /// Never returns null. Empty input, a null DTO and any exception all produce a new default
        /// FuelCustomSettings.
        /// </summary>
        private static FuelCustomSettings DeserializeCustomSettings(string serializedSettings)
        {
            try
            {
                if (String.IsNullOrEmpty(serializedSettings))
                    return new FuelCustomSettings();

                FuelCustomSettingsDto dto = CustomSerializer.Instance.Deserialize<FuelCustomSettingsDto>(SettingsSerializer, serializedSettings);

                if (dto != null)
                    return new FuelCustomSettings(dto.Settings);
            }
            catch (Exception e)
            {
                LogManager.ExceptionLog.ErrorException("Сбой при чтении кастомных настроек датчика уровня топлива", e);
            }

            return new FuelCustomSettings();
        }

        /// <summary>
        /// Failures are logged and give an empty string, which DeserializeConsumerSettings turns
        /// back into an empty table.
        /// </summary>
        private static string SerializeConsumerSettings(Dictionary<FuelConsumptionRates, double> settings)
        {
            try
            {
                return CustomSerializer
                    .Instance
                    .Serialize(SettingsSerializer, settings)
                    .ToBase64String();
            }
            catch (Exception e)
            {
                LogManager.ExceptionLog.ErrorException("Сбой при записи таблицы расхода топлива", e);
                return String.Empty;
            }
        }

        /// <summary>
        /// The string is decoded from Base64 into a SerializedObject before the typed read. Empty
        /// input and any exception give an empty table.
        /// </summary>
        private static Dictionary<FuelConsumptionRates, double> DeserializeConsumerSettings(string serializedSettings)
        {
            try
            {
                if (String.IsNullOrEmpty(serializedSettings))
                    return new Dictionary<FuelConsumptionRates, double>();

                var serializedObject = SerializedObject.FromBase64String(serializedSettings);
                return CustomSerializer
                    .Instance
                    .Deserialize<Dictionary<FuelConsumptionRates, double>>(SettingsSerializer, serializedObject);
            }
            catch (Exception e)
            {
                LogManager.ExceptionLog.ErrorException("Сбой при чтении таблицы расхода топлива", e);
            }

            return new Dictionary<FuelConsumptionRates, double>();
        }

        #endregion

        #region Реализация свойств

        /// <summary>
        /// Ид типа топливного бака.
        /// </summary>
        public Guid FuelTankType { get; set; }

        /// <summary>
        /// Дополнительные настройки, полученные от производителя датчика.
        /// </summary>
        public IxvoZoSettings IxvoZoSettings { get; set; }

        /// <summary>
        /// Использовать расширенный режим обработки датчика.
        /// </summary>
        public bool UseExpertMode { get; set; }

        /// <summary>
        /// Произвольные настройки.
        /// </summary>
        public FuelCustomSettings FuelCustomSettings { get; set; }

        /// <summary>
        /// Внешний дискретный датчик разрешения обработки.
        /// </summary>
        public Sensor<bool> AllowingSensor { get; set; }

        /// <summary>
        /// Интервал перехода датчика в разрешенное состояние (если не указан внешний датчик разрешения).
        /// </summary>
        public TimeSpan? AllowingSensorTransitionInterval { get; set; }

        /// <summary>
        /// Элементы (точки) датчика уровня топлива.
        /// </summary>
        public FuelLevelSensorItem[] Items { get; set; }

        /// <summary>
        /// Дискретный экземпляр датчика акселерометра или <see langword="null"/>.
        /// </summary>
        public AccelerationSensor AccelerationSensor { get; set; }

        /// <summary>
        /// Метаинформация о присоединенных датчиках, которые могут отсутствовать в настройках датчика.
        /// </summary>
        public FuelMetadata FuelMetadata
        {
            get
            {
                return _fuelMetadata;
            }
            // Replacing the metadata clears the cached calculator, so the next GetFuelCalculator
            // call builds one from the new metadata.
            set
            {
                _fuelMetadata = value;
                _fuelCalculator = null;
            }
        }

        /// <summary>
        /// Тип топлива.
        /// </summary>
        public Guid FuelType { get; set; }

        /// <summary>
        /// Кэф прерасхода топлива.
        /// </summary>
        public Dictionary<FuelConsumptionRates, double> FuelConsumptionRateSettings { get; private set; }

        /// <summary>
        /// Creates the table on first use. Setting the same rate again overwrites the earlier
        /// value.
        /// </summary>
        public void SetFuelConsumptionRateSettings(FuelConsumptionRates rate, double value)
        {
            if (FuelConsumptionRateSettings == null)
                FuelConsumptionRateSettings = new Dictionary<FuelConsumptionRates, double>();

            FuelConsumptionRateSettings[rate] = value;
        }

        /// <summary>
        /// A rate that was never set returns 0, so it cannot be told apart from a rate explicitly
        /// set to 0.
        /// </summary>
        public double GetFuelConsumptionRateSettings(FuelConsumptionRates rate)
        {
            if (FuelConsumptionRateSettings == null)
                return 0d;

            if (FuelConsumptionRateSettings.ContainsKey(rate))
                return FuelConsumptionRateSettings[rate];
            
            return 0d;
        }

        /// <summary>
        /// The field is read once into a local, so the value returned is never a null written by a
        /// concurrent FuelMetadata set. Two threads that find the cache empty may each build a
        /// calculator, and the later write stays cached. The calculator is built even when
        /// _fuelMetadata is null.
        /// </summary>
        public IFuelCalculator GetFuelCalculator()
        {
            var fuelCalculator = _fuelCalculator;
            if (fuelCalculator == null)
                _fuelCalculator = fuelCalculator = new CoreFuelCalculator(_fuelMetadata);

            return fuelCalculator;
        }

        #endregion //Реализация свойств

        #endregion

        #region Реализация методов

        /// <summary>
        /// Используемые источники информации.
        /// </summary>
        public override Sensor[] LinkedSensors
        {
            // Slot 0 always holds AllowingSensor, even when it is null, so positions match what
            // the setter expects. The accelerometer is added only when present, followed by the
            // sensor of each non-null item.
            get
            {
                var result = new List<Sensor>();

                result.Add(AllowingSensor);
                if (AccelerationSensor != null)
                    result.Add(AccelerationSensor);
                var items = Items ?? new FuelLevelSensorItem[0];
                foreach (var item in items)
                {
                    if (item != null)
                        result.Add(item.Sensor);
                }

                return result.ToArray();
            }
            set
            {
                // Both references are cleared first, so a value without them leaves them null.
                AllowingSensor = null;
                AccelerationSensor = null;

                var newItems = new List<FuelLevelSensorItem>();

                // A null array clears all items and leaves the allowing sensor and accelerometer
                // unset.
                if (value == null)
                {
                    Items = new FuelLevelSensorItem[0];
                    return;
                }

                // Items are taken from index 1 on by default, after the allowing-sensor slot.
                int start = 1;
                if (value.Length != 0)
                {
                    AllowingSensor = value[0] as Sensor<bool>;
                    start = 1;

                    // The default 60-second interval is filled in only when no interval is set
                    // yet, so a value already loaded or assigned is kept.
                    if (AllowingSensorTransitionInterval == null)
                        AllowingSensorTransitionInterval = DefaultAllowingTransitionInterval;
                }

                // The accelerometer is recognized only at index 1 and only by its type; an
                // accelerometer elsewhere is not treated as one.
                if (value.Length > 1 && value[1] is AccelerationSensor)
                {
                    start = 2;
                    AccelerationSensor = value[1] as AccelerationSensor;
                }

                var oldItems = Items;

                // Slot 0 holds the allowing sensor and slot 1 may hold the accelerometer, so an
                // analog sensor at index k is matched to the old item at k - start. When an
                // accelerometer is present, start is 2, so old items are still paired by probe
                // order.
                for (var k = start; k < value.Length; k++)
                {
                    // Null and non-analog entries create no item, but they still advance k, so
                    // pairing with old items follows array position. For example, with value =
                    // [allow, A, B] and one old item, A reuses oldItems[0] and B gets a new item.
                    if (value[k] != null && value[k] is AnalogSensor)
                    {
                        // Если сохранялась информация о компонентах, то повторно их не создаём, только обновляем ссылки на датчики
                        // Но если число дочерних датчиков стало больше, то всё равно придётся создавать новые компоненты
                        if (k - start < oldItems.Length)
                        {
                            var item = oldItems[k - start];
                            if (item != null)
                            {
                                // A reused item keeps its IsEnabled flag and other state; only its
                                // Sensor reference is replaced.
                                item.Sensor = value[k];
                                newItems.Add(item);
                            }
                        }
                        else
                        {
                            newItems.Add(new FuelLevelSensorItem(value[k]));
                        }
                    }
                }

                Items = newItems.ToArray();
            }
        }

        /// <summary>
        /// Estimates the tank capacity as the sum, over enabled analog items, of the largest output
        /// value in each calibration table. For example, maxima of 100 and 60 give 160. Returns
        /// null when no item contributes, and 0 when Items is null.
        /// </summary>
        public double? GetTankVolumeL()
        {
            if (Items == null)
                return 0;

            double? result = null;

            foreach (var item in Items)
            {
                if (!item.IsEnabled)
                    continue;

                var sensor = item.Sensor as AnalogSensor;
                if (sensor == null)
                    continue;

                var calibrationTable = sensor.CalibrationTable;
                if (calibrationTable == null || calibrationTable.SortedCalibrationPoints == null
                    || calibrationTable.SortedCalibrationPoints.Length <= 0)
                    continue;

                // The largest output is found by scanning every point instead of taking the last
                // one, so it does not depend on how the points are ordered.
                var volume = calibrationTable.SortedCalibrationPoints[0].OutputValue;
                for (var i = 1; i < calibrationTable.SortedCalibrationPoints.Length; i++)
                {
                    if (calibrationTable.SortedCalibrationPoints[i].OutputValue > volume)
                        volume = calibrationTable.SortedCalibrationPoints[i].OutputValue;
                }

                if (result == null)
                    result = volume;
                else
                    result = result + volume;
            }

            return result;
        }

        /// <summary>
        /// Вычисление виртуального значения датчика.
        /// </summary>
        public override double? GetValue(IDeviceData data)
        {
            // A local copy keeps the loop on one array even if LinkedSensors replaces Items
            // meanwhile.
            var items = Items;

            if (items == null)
                return null;

            var fuelCalculator = GetFuelCalculator();

            double result = 0;
            bool hasAnyMeasures = false;

            foreach (var item in items)
            {
                // Null items, and sensors that are not Sensor<double>, give a null measure and are
                // skipped.
                var measure = (item?.Sensor as Sensor<double>)?.GetValue(data);

                // Each reading is normalized and added to the running total, and the total is
                // normalized again. Normalization therefore happens after every addition, not only
                // at the end.
                if (measure != null)
                {
                    hasAnyMeasures = true;

                    // При вычислениях работа с нормализованным топливом для более точного результирующего топлива
                    result = fuelCalculator != null ?
                        fuelCalculator.NormalizeFuelVolumeL(result + fuelCalculator.NormalizeFuelVolumeL(measure.Value)) :
                        result + measure.Value;
                }
            }

            // Returns null when no item produced a reading, so missing data stays distinct from an
            // empty tank of 0 L.
            if (!hasAnyMeasures)
                return null;

            return result;
        }

        /// <summary>
        /// Same aggregation as GetValue, but over each sensor's raw value instead of its processed
        /// value.
        /// </summary>
        public override double? GetRawValue(IDeviceData data)
        {
            var items = Items;

            if (items == null)
                return null;

            var fuelCalculator = GetFuelCalculator();

            double result = 0;
            bool hasAnyMeasures = false;

            foreach (var item in items)
            {
                var measure = (item?.Sensor as Sensor<double>)?.GetRawValue(data);

                if (measure != null)
                {
                    hasAnyMeasures = true;

                    // При вычислениях работа с нормализованным топливом для более точного результирующего топлива
                    result = fuelCalculator != null ?
                        fuelCalculator.NormalizeFuelVolumeL(result + fuelCalculator.NormalizeFuelVolumeL(measure.Value)) :
                        result + measure.Value;
                }
            }

            if (!hasAnyMeasures)
                return null;

            return result;
        }

        public override IDictionary<string, string> SerializeSettings()
        {
            var serializedEnabled = new StringBuilder();
            // One flag per item, joined by ';'. For example, three items with the second disabled
            // give "1;0;1". A null item is written as 0, so the flags stay aligned with Items by
            // position.
            foreach (var item in Items ?? new FuelLevelSensorItem[0])
            {
                if (serializedEnabled.Length > 0)
                    serializedEnabled.Append(';');

                if (item == null || !item.IsEnabled)
                    serializedEnabled.Append('0');
                else
                    serializedEnabled.Append('1');
            }

            // The base settings are copied first, and the fuel keys are added on top of them.
            var result = new Dictionary<string, string>(base.SerializeSettings())
            {
                { "fuel_aenbl", serializedEnabled.ToString() }
            };

            // The key is omitted when the interval is null, and DeserializeSettings then keeps
            // whatever interval is already set.
            if (AllowingSensorTransitionInterval != null)
                result["fuel_asi"] =
                    ConvertHelper.FormatTimeSpan(AllowingSensorTransitionInterval.Value);

            result["fuel_custom"] = SerializeCustomSettings(FuelCustomSettings);
            result["fuel_use_expert"] = UseExpertMode.ToString();

            var ixvoZoSettings = IxvoZoSettings;
            if (ixvoZoSettings != null)
            {
                result["fuel_a_dbe"] = ixvoZoSettings.MinDurationBetweenEvents.ToString();
                result["fuel_a_cid"] = ixvoZoSettings.CorrectionIntervalDuration.ToString();
                // Doubles are written with the invariant culture so the decimal separator does not
                // depend on the machine's locale. TimeSpans and booleans use their default
                // ToString.
                result["fuel_a_dvptv"] =
                    ixvoZoSettings.MinDefuelingVolumePercentsOfTankVolume.ToString(CultureInfo.InvariantCulture);
                result["fuel_a_fvptv"] =
                    ixvoZoSettings.MinFuelingVolumePercentsOfTankVolume.ToString(CultureInfo.InvariantCulture);
                result["fuel_a_idm"] = ixvoZoSettings.IgnoreDefuelingAtMove.ToString();
                result["fuel_a_ifm"] = ixvoZoSettings.IgnoreFuelingAtMove.ToString();
                result["fuel_a_cfb"] = ixvoZoSettings.CountFuelInBreaks.ToString();
                result["fuel_a_mpd"] = ixvoZoSettings.MinParkingDuration.ToString();
                result["fuel_a_umdvlph"] = ixvoZoSettings.UseMinDefuelingVolumeLPerHour.ToString();

                // Written only when a value exists; a missing key reads back as null.
                if (ixvoZoSettings.MinDefuelingVolumeLPerHour != null)
                    result["fuel_a_mdvlph"] = ixvoZoSettings.MinDefuelingVolumeLPerHour.Value.ToString(CultureInfo.InvariantCulture);
                
                result["fuel_a_usrwmo"] = ixvoZoSettings.UseSpecialRulesWhenMotorOff.ToString();
            }

            var fuelMetadata = FuelMetadata;
            if (fuelMetadata != null)
            {
                // Only the accuracy place count is stored, and DeserializeSettings rebuilds
                // FuelMetadata from that number alone.
                result["fuel_meta"] = fuelMetadata.FuelAccuracyPlaceCount.ToString(CultureInfo.InvariantCulture);
            }

            var typeName = SerializeTankTypeValue(FuelTankType);
            result["fuel_tank"] = typeName;

            result[FuelTypeSerializeAttributeName] = FuelType.ToString();
            result[FuelTypeSettingsSerializeAttributeName] = SerializeConsumerSettings(FuelConsumptionRateSettings);

            return result;
        }

        /// <summary>
        /// Вычитывание настроек зависимых датчиков, из <paramref name="data"/>.
        /// </summary>
        public override void DeserializeSettings(IDictionary<string, string> data)
        {
            // Base settings are read first, before the fuel-specific keys.
            base.DeserializeSettings(data);

            // IxvoZoSettings is reset before the null check, so null data still leaves fresh
            // settings with nothing loaded.
            IxvoZoSettings = new IxvoZoSettings();

            if (data == null)
                return;

            // When the key is missing, the current interval is kept, such as the default set by
            // the LinkedSensors setter.
            if (data.ContainsKey("fuel_asi"))
                AllowingSensorTransitionInterval =
                    ConvertHelper.ParseTimeSpan(data["fuel_asi"]);

            if (data.ContainsKey("fuel_aenbl"))
            {
                // Flags are applied by position to the current Items, and extra flags or extra
                // items are ignored. "1" or "true" in any case enables an item, while anything
                // else, including an empty entry, disables it.
                string[] statuses = data["fuel_aenbl"].Split(new[] { ';' });

                for (var i = 0; i < statuses.Length && i < Items.Length; i++)
                {
                    FuelLevelSensorItem item = Items[i];

                    if (item != null)
                    {
                        if (String.IsNullOrEmpty(statuses[i]))
                        {
                            item.IsEnabled = false;
                        }
                        else
                        {
                            item.IsEnabled = statuses[i] == "1" || statuses[i].ToLower() == "true";
                        }
                    }
                }
            }
            // Чтобы не заполнять каждый раз все настройки старых датчиков - то используем следующую схему
            // Создаём временный объект со значениями настроек по умолчанию
            var fuelDefaultSettings = new IxvoZoSettings();
            // Defaults are taken from a separate object, so any key missing from older stored
            // settings falls back to its default value.
            fuelDefaultSettings.SetDefaults();

            // Создаём объект с загруженными настройками
            var fuelSettings = new IxvoZoSettings();
            // TimeSpan values are parsed by ConvertHelper.ParseTimeSpan with no fallback when the
            // key is present; only a missing key falls back to the default.
            fuelSettings.MinDurationBetweenEvents =
                data.ContainsKey("fuel_a_dbe")
                    ? ConvertHelper.ParseTimeSpan(data["fuel_a_dbe"])
                    : fuelDefaultSettings.MinDurationBetweenEvents;

            fuelSettings.CorrectionIntervalDuration =
                data.ContainsKey("fuel_a_cid")
                    ? ConvertHelper.ParseTimeSpan(data["fuel_a_cid"])
                    : fuelDefaultSettings.CorrectionIntervalDuration;

            double doubleResult;

            if (data.ContainsKey("fuel_a_dvptv"))
                fuelSettings.MinDefuelingVolumePercentsOfTankVolume =
                    ConvertHelper.TryParseToDouble(data["fuel_a_dvptv"], out doubleResult)
                        ? doubleResult
                        : fuelDefaultSettings.MinDefuelingVolumePercentsOfTankVolume;
            else
                fuelSettings.MinDefuelingVolumePercentsOfTankVolume =
                        fuelDefaultSettings.MinDefuelingVolumePercentsOfTankVolume;

            bool boolResult;

            if (data.ContainsKey("fuel_a_umdvlph"))
                fuelSettings.UseMinDefuelingVolumeLPerHour = Boolean.TryParse(data["fuel_a_umdvlph"], out boolResult) ? boolResult : fuelDefaultSettings.UseMinDefuelingVolumeLPerHour;
            else
                fuelSettings.UseMinDefuelingVolumeLPerHour = fuelDefaultSettings.UseMinDefuelingVolumeLPerHour;

            // An unparsable value gives null here rather than the default, the same as a missing
            // key.
            if (data.ContainsKey("fuel_a_mdvlph"))
                fuelSettings.MinDefuelingVolumeLPerHour = ConvertHelper.TryParseToDouble(data["fuel_a_mdvlph"], out doubleResult) ? doubleResult : (double?)null;
            else
                fuelSettings.MinDefuelingVolumeLPerHour = null;

            if (data.ContainsKey("fuel_a_usrwmo"))
                fuelSettings.UseSpecialRulesWhenMotorOff =
                        Boolean.TryParse(data["fuel_a_usrwmo"], out boolResult) ? boolResult : fuelDefaultSettings.UseSpecialRulesWhenMotorOff;
            else
                fuelSettings.UseSpecialRulesWhenMotorOff = fuelDefaultSettings.UseSpecialRulesWhenMotorOff;

            if (data.ContainsKey("fuel_a_fvptv"))
                fuelSettings.MinFuelingVolumePercentsOfTankVolume =
                    ConvertHelper.TryParseToDouble(data["fuel_a_fvptv"], out doubleResult)
                        ? doubleResult
                        : fuelDefaultSettings.MinFuelingVolumePercentsOfTankVolume;
            else
                fuelSettings.MinFuelingVolumePercentsOfTankVolume =
                        fuelDefaultSettings.MinFuelingVolumePercentsOfTankVolume;

            if (data.ContainsKey("fuel_a_idm"))
                fuelSettings.IgnoreDefuelingAtMove = Boolean.TryParse(data["fuel_a_idm"], out boolResult)
                    ? boolResult
                    : fuelDefaultSettings.IgnoreDefuelingAtMove;
            else
                fuelSettings.IgnoreDefuelingAtMove = fuelDefaultSettings.IgnoreDefuelingAtMove;

            if (data.ContainsKey("fuel_a_ifm"))
                fuelSettings.IgnoreFuelingAtMove = Boolean.TryParse(data["fuel_a_ifm"], out boolResult)
                    ? boolResult
                    : fuelDefaultSettings.IgnoreFuelingAtMove;
            else
                fuelSettings.IgnoreFuelingAtMove = fuelDefaultSettings.IgnoreFuelingAtMove;

            if (data.ContainsKey("fuel_a_cfb"))
                fuelSettings.CountFuelInBreaks = Boolean.TryParse(data["fuel_a_cfb"], out boolResult)
                    ? boolResult
                    : fuelDefaultSettings.CountFuelInBreaks;
            else
                fuelSettings.CountFuelInBreaks = fuelDefaultSettings.CountFuelInBreaks;

            if (data.ContainsKey("fuel_a_mpd"))
                fuelSettings.MinParkingDuration = ConvertHelper.ParseTimeSpan(data["fuel_a_mpd"]);
            else
                fuelSettings.MinParkingDuration = fuelDefaultSettings.MinParkingDuration;

            // The new settings object is assigned only after every field is filled, so it replaces
            // the empty one created at the start of the method in a single step.
            IxvoZoSettings = fuelSettings;

            if (data.ContainsKey("fuel_custom"))
            {
                try
                {
                    // When the key is missing, the current FuelCustomSettings is kept.
                    FuelCustomSettings customSettings = DeserializeCustomSettings(data["fuel_custom"]);
                    if (customSettings != null)
                        FuelCustomSettings = customSettings;
                }
                catch (Exception ex)
                {
                    LogManager.ExceptionLog.Log(ErrorLevel.Fatal, ex.Message);
                }
            }

            bool result;

            // Expert mode changes only when the value parses as a boolean; otherwise the current
            // value stays.
            if (data.ContainsKey("fuel_use_expert") && Boolean.TryParse(data["fuel_use_expert"], out result))
                UseExpertMode = result;

            int metaAccuracy;

            // Assigned through the property, so the cached calculator is cleared as well.
            if (data.ContainsKey("fuel_meta") && int.TryParse(data["fuel_meta"], out metaAccuracy))
            {
                FuelMetadata =
                    new FuelMetadata(metaAccuracy);
            }

            // Reset to Main before reading, so a missing key always gives Main instead of keeping
            // an earlier value.
            FuelTankType = FuelTankTypeId.Main;

            if (data.ContainsKey("fuel_tank"))
            {
                FuelTankType = DeserializeTankTypeValue(data["fuel_tank"]);
            }

            FuelType = FuelTypeId.Petrol; // Бензин по умолчанию
            if (data.ContainsKey(FuelTypeSerializeAttributeName))
            {
                Guid fuelType;
                // A value that is not a Guid also falls back to petrol.
                if (Guid.TryParse(data[FuelTypeSerializeAttributeName], out fuelType))
                    FuelType = fuelType;
                else
                    FuelType = FuelTypeId.Petrol;
            }

            // When the key is missing, the current rate table is kept.
            if (data.ContainsKey(FuelTypeSettingsSerializeAttributeName))
                FuelConsumptionRateSettings = DeserializeConsumerSettings(data[FuelTypeSettingsSerializeAttributeName]);
        }

        /// <summary>
        /// Вычисление проекции значения на заданное целевое свойство с учетом контроля достоверности значения.
        /// </summary>
        public static double? GetValue(SensorValue value)
        {
            // Delegates to the generic Sensor<double> projection of a stored SensorValue.
            return Sensor<double>.GetValue<double>(value);
        }
        
        /// <summary>
        /// Получить представление переданного значения для отображения.
        /// </summary>
        public override string GetDisplayText(double? value)
        {
            if (value == null)
                return string.Empty;

            // Formats with one decimal place in the current culture, then the unit. For example,
            // 12.345 is shown as "12.3" followed by the unit text.
            return string.Format("{0:0.0} {1}", value.Value, Resources.Sensors_FuelLevelMeasureUnit);
        }

        #endregion //Реализация методов

        /// <summary>
        /// Starts with no items and an empty rate table, with expert mode on, a main tank and
        /// petrol as the fuel type.
        /// </summary>
        public FuelLevelSensor()
        {
            Items = new FuelLevelSensorItem[0];
            FuelCustomSettings = new FuelCustomSettings(null);
            IxvoZoSettings = new IxvoZoSettings();
            UseExpertMode = true;

            FuelTankType = FuelTankTypeId.Main;
            FuelType = FuelTypeId.Petrol;
            FuelConsumptionRateSettings = new Dictionary<FuelConsumptionRates, double>();
        }

        /// <summary>
        /// Rates are stored in the settings table as a single byte, so these numbers must stay
        /// unchanged for stored tables to read back correctly.
        /// </summary>
        public enum FuelConsumptionRates
        {
            [Description("Движение, л/ч лето")]
            MovementLPerHourSummer = 1,
            [Description("Движение с нагрузкой, л/ч лето")] 
            LoadedMovementLPerHourSummer = 2,
            [Description("Холостой ход, л/ч лето")]
            lIdleRateLPerHourSummer = 3,
            [Description("Движение, л/ч зима")]
            MovementLPerHourWinter = 4,
            [Description("Движение с нагрузкой, л/ч зима")] 
            LoadedMovementLPerHourWinter = 5,
            [Description("Холостой ход, л/ч зима")]
            lIdleRateLPerHourWinter = 6
        }

        /// <summary>
        /// Always reports the fuel sensor type.
        /// </summary>
        public override SensorType SensorType { get { return Core.Sensors.SensorType.Fuel; } }
    }
}
