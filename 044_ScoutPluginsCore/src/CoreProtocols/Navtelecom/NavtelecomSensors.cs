/*
 * Maps each Navtelecom parameter to the sensor slots it fills: a display name, a sensor data type,
 * and a block of consecutive slot indices that starts at Position and is MaxItems long. Slot
 * numbering is kept separately for each data type. In the table, the retranslated-discrete blocks
 * tile slots 1 to 29, the analog blocks tile 0 to 188 and the digital blocks tile 0 to 3, with no
 * gaps or overlaps. Discrete slot 0 goes to the Ignition entry, which has its own type. Other code
 * reads the table through the read-only Sensors view, keyed by Param.
 */
namespace Scout.Plugins.Core.CoreProtocols.Navtelecom
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    using Devices;

    /// <summary>
    /// Has no instance state; everything lives in the static table and its view.
    /// </summary>
    public class NavtelecomSensors
    {
        /// <summary>
        /// Members up to UserParam8 take implicit values 0 to 29, so the explicit values from
        /// UserParam16 onward continue the same run up to 77. Inserting a member anywhere before
        /// UserParam8 would push UserParam8 to 30. It would then share a value with UserParam16,
        /// and the duplicate key would make the _sensors initializer throw the first time the type
        /// is used.
        /// </summary>
        public enum Param
        {
            Ignition,
            GsmJamming,
            GnssJamming,
            MainPower,
            BackupPower,
            Voltage,
            MileageGNSS,
            Discrete,
            Counter1,
            FrequencyAnalog,
            EngineTimeCalculated,
            FuelLevelRS485,
            FuelLevelRS232,
            TemperatureDigital,
            FuelLevelCAN,
            EngineSpeedCAN,
            MileageCAN,
            EngineTimeTotalCAN,
            DistanceToMaintrnanceCAN,
            SpeedTacho,
            MileageTacho,
            FrequencyOutput1,
            TemperatureHighPrecision,
            TemperatureReeferActual,
            TemperatureReeferTarget,
            TemperatureReeferOutdoor,
            TemperatureReeferCoolant,
            UserEngineTimeLoad,
            UserEngineTimeIdle,
            UserParam8,
            /// <summary>
            /// Explicit numbering starts here at 30, exactly where the implicit count left off.
            /// </summary>
            UserParam16 = 30,
            UserParam32 = 31,
            UserParam64 = 32,
            TouchMemoryId = 33,
            DriverCardId1 = 34,
            DriverCardId2 = 35,
            Rfid = 36,
            CoolantTemperatureCAN = 37,
            Counter2 = 38,
            Counter3 = 39,
            Counter4 = 40,
            Counter5 = 41,
            Counter6 = 42,
            Counter7 = 43,
            Counter8 = 44,
            TirePressure = 45,
            TirePressureTemperature = 46,
            GsmLevel = 47,
            AxleLoadCAN = 48,
            FullConsumptionCAN = 49,
            SpeedCAN = 50,
            GasPedalPositionCAN = 51,
            BrakePedalPositionCAN = 52,
            EngineLoadCAN = 53,
            IgnitionCAN = 54,
            EngineRunningCAN = 55,
            CheckEngineCAN = 56,
            SideLightsCAN = 57,
            LowBeamHeadlightsCAN = 58,
            HighBeamHeadlightsCAN = 59,
            CruiseControlCAN = 60,
            AutomaticRetarderCAN = 61,
            ManualRetarderCAN = 62,
            DriverBeltCAN = 63,
            PassengerBeltCAN = 64,
            TemperatureCoolantLevelCAN = 65,
            EcoDrivingMaxVertAccel = 66,
            EcoDrivingMaxSpeed = 67,
            EcoDrivingSpeedThresholdStatus = 68,
            EcoDrivingAccelerationThresholdStatus = 69,
            EcoDrivingBrakingThresholdStatus = 70,
            EcoDrivingLeftAccelerationThresholdState = 71,
            EcoDrivingRightAccelerationThresholdState = 72,
            EcoDrivingVerticalAccelerationThresholdState = 73,
            EcoDrivingExceedingDurationTime = 74,
            EcoDrivingMaxPositiveAccelValue = 75,
            EcoDrivingMaxNegativeAccelBrakingPeriod = 76,
            EcoDrivingMaximumLateralAccelValue = 77
        }

        /// <summary>
        /// Immutable description of one parameter, e.g. Voltage with Position 34 and MaxItems 8
        /// occupies analog slots 34, 35 and so on up to 41.
        /// </summary>
        public struct Descriptor
        {
            /// <summary>
            /// Display name shown for the sensor. The TirePressure and TirePressureTemperature
            /// names are the only ones containing a {0} format item, so a value has to be
            /// substituted for each of their 10 slots; used raw, the braces stay in the text.
            /// </summary>
            public readonly string Name;

            /// <summary>
            /// Selects which slot numbering Position belongs to. The table uses
            /// RetranslatedDiscrete, RetranslatedAnalog and RetranslatedDigital, plus Ignition for
            /// the Ignition entry alone.
            /// </summary>
            public readonly DeviceSensorDataType DataType;

            /// <summary>
            /// Zero-based index of the block's first slot within its DataType's numbering. The same
            /// number under different types means different slots, e.g. FuelLevelRS485 (analog) and
            /// TouchMemoryId (digital) both start at 0.
            /// </summary>
            public readonly ushort Position;
            /// <summary>
            /// Length of the block; 1 means a single sensor. The largest blocks in the table are 16
            /// long (Discrete, FuelLevelRS485, UserParam8). For example, Discrete starts at 1 with
            /// 16 items and covers discrete slots 1 to 16, which is why GnssJamming starts at 17.
            /// </summary>
            public readonly byte MaxItems;

            /// <summary>
            /// Stores the arguments unchanged with no range or overlap checks, so keeping blocks
            /// disjoint depends entirely on the table entries.
            /// </summary>
            public Descriptor(string name, DeviceSensorDataType dataType, ushort position, byte maxItems)
            {
                Name = name;
                DataType = dataType;

                Position = position;
                MaxItems = maxItems;
            }
        }

        /// <summary>
        /// Every Param member has exactly one entry: 14 retranslated-discrete, 59
        /// retranslated-analog, 4 retranslated-digital, and Ignition with its own type. A new
        /// member therefore needs its own entry, or an indexer lookup for it throws
        /// KeyNotFoundException. Entry order does not follow slot order. For example,
        /// CoolantTemperatureCAN sits among the early CAN entries but owns analog slot 118, right
        /// after the UserParam64 block (115 to 117). Counter2 to Counter8 take 119 to 125, far from
        /// Counter1 at 33. Before adding a block, find the highest end for that type (analog
        /// currently ends at 188).
        /// </summary>
        private static readonly Dictionary<Param, Descriptor> _sensors = new Dictionary<Param, Descriptor>
        {
            { Param.Ignition, new Descriptor("Зажигание", DeviceSensorDataType.Ignition, 0, 1) },
            { Param.Discrete, new Descriptor("Дискретный датчик", DeviceSensorDataType.RetranslatedDiscrete, 1, 16) },
            { Param.GnssJamming, new Descriptor("Датчик глушения сигнала GNSS", DeviceSensorDataType.RetranslatedDiscrete, 17, 1) },
            { Param.IgnitionCAN, new Descriptor("CAN. Зажигание включено", DeviceSensorDataType.RetranslatedDiscrete, 18, 1) },
            { Param.EngineRunningCAN, new Descriptor("CAN. Двигатель работает", DeviceSensorDataType.RetranslatedDiscrete, 19, 1) },
            { Param.CheckEngineCAN, new Descriptor("CAN. Check engine", DeviceSensorDataType.RetranslatedDiscrete, 20, 1) },
            { Param.SideLightsCAN, new Descriptor("CAN. Габаритные огни", DeviceSensorDataType.RetranslatedDiscrete, 21, 1) },
            { Param.LowBeamHeadlightsCAN, new Descriptor("CAN. Ближний свет фар", DeviceSensorDataType.RetranslatedDiscrete, 22, 1) },
            { Param.HighBeamHeadlightsCAN, new Descriptor("CAN. Дальний свет фар", DeviceSensorDataType.RetranslatedDiscrete, 23, 1) },
            { Param.CruiseControlCAN, new Descriptor("CAN. Круиз-контроль", DeviceSensorDataType.RetranslatedDiscrete, 24, 1) },
            { Param.AutomaticRetarderCAN, new Descriptor("CAN. Ретардер автоматический", DeviceSensorDataType.RetranslatedDiscrete, 25, 1) },
            { Param.ManualRetarderCAN, new Descriptor("CAN. Ретардер ручной", DeviceSensorDataType.RetranslatedDiscrete, 26, 1) },
            { Param.DriverBeltCAN, new Descriptor("CAN. Ремень водителя", DeviceSensorDataType.RetranslatedDiscrete, 27, 1) },
            { Param.PassengerBeltCAN, new Descriptor("CAN. Ремень пассажира", DeviceSensorDataType.RetranslatedDiscrete, 28, 1) },
            { Param.TemperatureCoolantLevelCAN, new Descriptor("CAN. Температура/уровень хладагента", DeviceSensorDataType.RetranslatedDiscrete, 29, 1) },
            { Param.FuelLevelRS485, new Descriptor("ДУТ RS-485", DeviceSensorDataType.RetranslatedAnalog, 0, 16) },
            { Param.FuelLevelRS232, new Descriptor("ДУТ RS-232", DeviceSensorDataType.RetranslatedAnalog, 16, 1) },
            { Param.FrequencyAnalog, new Descriptor("Аналогово-частотный ДУТ", DeviceSensorDataType.RetranslatedAnalog, 17, 8) },
            { Param.FuelLevelCAN, new Descriptor("CAN. Уровень топлива", DeviceSensorDataType.RetranslatedAnalog, 25, 1) },
            { Param.EngineSpeedCAN, new Descriptor("CAN. Обороты двигателя", DeviceSensorDataType.RetranslatedAnalog, 26, 1) },
            { Param.CoolantTemperatureCAN, new Descriptor("CAN. Температура охлаждающей жидкости двигателя", DeviceSensorDataType.RetranslatedAnalog, 118, 1) },
            { Param.MileageCAN, new Descriptor("CAN. Полный пробег ТС", DeviceSensorDataType.RetranslatedAnalog, 27, 1) },
            { Param.EngineTimeTotalCAN, new Descriptor("CAN. Полное время работы двигателя", DeviceSensorDataType.RetranslatedAnalog, 28, 1) },
            { Param.DistanceToMaintrnanceCAN, new Descriptor("CAN. Дистанция до ТО в километрах", DeviceSensorDataType.RetranslatedAnalog, 29, 1) },
            { Param.MainPower, new Descriptor("Напряжение основного источника питания", DeviceSensorDataType.RetranslatedAnalog, 30, 1) },
            { Param.BackupPower, new Descriptor("Напряжение резервного источника питания", DeviceSensorDataType.RetranslatedAnalog, 31, 1) },
            { Param.FrequencyOutput1, new Descriptor("Частота ДУТ RS-485 1", DeviceSensorDataType.RetranslatedAnalog, 32, 1) },
            { Param.Counter1, new Descriptor("Счётчик импульсов 1", DeviceSensorDataType.RetranslatedAnalog, 33, 1) },
            { Param.Counter2, new Descriptor("Счётчик импульсов 2", DeviceSensorDataType.RetranslatedAnalog, 119, 1) },
            { Param.Counter3, new Descriptor("Счётчик импульсов 3", DeviceSensorDataType.RetranslatedAnalog, 120, 1) },
            { Param.Counter4, new Descriptor("Счётчик импульсов 4", DeviceSensorDataType.RetranslatedAnalog, 121, 1) },
            { Param.Counter5, new Descriptor("Счётчик импульсов 5", DeviceSensorDataType.RetranslatedAnalog, 122, 1) },
            { Param.Counter6, new Descriptor("Счётчик импульсов 6", DeviceSensorDataType.RetranslatedAnalog, 123, 1) },
            { Param.Counter7, new Descriptor("Счётчик импульсов 7", DeviceSensorDataType.RetranslatedAnalog, 124, 1) },
            { Param.Counter8, new Descriptor("Счётчик импульсов 8", DeviceSensorDataType.RetranslatedAnalog, 125, 1) },
            { Param.Voltage, new Descriptor("Напряжение на аналоговом входе", DeviceSensorDataType.RetranslatedAnalog, 34, 8) },
            { Param.MileageGNSS, new Descriptor("Текущий пробег", DeviceSensorDataType.RetranslatedAnalog, 42, 1) },
            { Param.EngineTimeCalculated, new Descriptor("Моточасы", DeviceSensorDataType.RetranslatedAnalog, 43, 1) },
            { Param.SpeedTacho, new Descriptor("Скорость по тахографу", DeviceSensorDataType.RetranslatedAnalog, 44, 1) },
            { Param.MileageTacho, new Descriptor("Одометр по тахографу", DeviceSensorDataType.RetranslatedAnalog, 45, 1) },
            { Param.UserEngineTimeLoad, new Descriptor("Пользовательские моточасы 1 (работа под нагрузкой)", DeviceSensorDataType.RetranslatedAnalog, 46, 1) },
            { Param.UserEngineTimeIdle, new Descriptor("Пользовательские моточасы 2 (работа без нагрузки)", DeviceSensorDataType.RetranslatedAnalog, 47, 1) },
            { Param.TemperatureDigital, new Descriptor("Температура с цифрового датчика", DeviceSensorDataType.RetranslatedAnalog, 48, 8) },
            { Param.TemperatureHighPrecision, new Descriptor("Высокоточный датчик температуры", DeviceSensorDataType.RetranslatedAnalog, 56, 4) },
            { Param.TemperatureReeferActual, new Descriptor("Рефрижератор. Температура в секции", DeviceSensorDataType.RetranslatedAnalog, 60, 3) },
            { Param.TemperatureReeferTarget, new Descriptor("Рефрижератор. Температура установленная в секции", DeviceSensorDataType.RetranslatedAnalog, 63, 3) },
            { Param.GsmJamming, new Descriptor("Датчик глушения сигнала GSM", DeviceSensorDataType.RetranslatedAnalog, 66, 1) },
            { Param.TemperatureReeferOutdoor, new Descriptor("Рефрижератор. Температура окружающего воздуха", DeviceSensorDataType.RetranslatedAnalog, 67, 1) },
            { Param.TemperatureReeferCoolant, new Descriptor("Рефрижератор. Температура охлаждающей жидкости", DeviceSensorDataType.RetranslatedAnalog, 68, 1) },
            { Param.UserParam8, new Descriptor("Пользовательский параметр (1 байт)", DeviceSensorDataType.RetranslatedAnalog, 69, 16) },
            { Param.UserParam16, new Descriptor("Пользовательский параметр (2 байта)", DeviceSensorDataType.RetranslatedAnalog, 85, 15) },
            { Param.UserParam32, new Descriptor("Пользовательский параметр (4 байта)", DeviceSensorDataType.RetranslatedAnalog, 100, 15) },
            { Param.UserParam64, new Descriptor("Пользовательский параметр (8 байт)", DeviceSensorDataType.RetranslatedAnalog, 115, 3) },
            { Param.TirePressure, new Descriptor("Датчик давления в шинах {0}. Давление", DeviceSensorDataType.RetranslatedAnalog, 126, 10) },
            { Param.TirePressureTemperature, new Descriptor("Датчик давления в шинах {0}. Температура", DeviceSensorDataType.RetranslatedAnalog, 136, 10) },
            { Param.GsmLevel, new Descriptor("Уровень GSM", DeviceSensorDataType.RetranslatedAnalog, 146, 1) },
            { Param.AxleLoadCAN, new Descriptor("CAN. Нагрузка на ось", DeviceSensorDataType.RetranslatedAnalog, 147, 5) },
            { Param.FullConsumptionCAN, new Descriptor("CAN. Полный расход топлива", DeviceSensorDataType.RetranslatedAnalog, 152, 1) },
            { Param.SpeedCAN, new Descriptor("CAN. Скорость ТС", DeviceSensorDataType.RetranslatedAnalog, 153, 1) },
            { Param.GasPedalPositionCAN, new Descriptor("CAN. Положение педали газа", DeviceSensorDataType.RetranslatedAnalog, 154, 1) },
            { Param.BrakePedalPositionCAN, new Descriptor("CAN. Положение педали тормоза", DeviceSensorDataType.RetranslatedAnalog, 155, 1) },
            { Param.EngineLoadCAN, new Descriptor("CAN. Нагрузка на двигатель", DeviceSensorDataType.RetranslatedAnalog, 156, 1) },
            { Param.EcoDrivingMaxVertAccel, new Descriptor("EcoDriving. Максимальное значение вертикального ускорения за период", DeviceSensorDataType.RetranslatedAnalog, 157, 1) },
            { Param.EcoDrivingMaxSpeed, new Descriptor("EcoDriving. Максимальное значение скорости за период", DeviceSensorDataType.RetranslatedAnalog, 158, 1) },
            { Param.EcoDrivingSpeedThresholdStatus, new Descriptor("EcoDriving. Состояние порога скорости", DeviceSensorDataType.RetranslatedAnalog, 159, 6) },
            { Param.EcoDrivingAccelerationThresholdStatus, new Descriptor("EcoDriving. Состояние порога ускорения", DeviceSensorDataType.RetranslatedAnalog, 165, 4) },
            { Param.EcoDrivingBrakingThresholdStatus, new Descriptor("EcoDriving. Состояние порога торможения", DeviceSensorDataType.RetranslatedAnalog, 169, 4) },
            { Param.EcoDrivingLeftAccelerationThresholdState, new Descriptor("EcoDriving. Состояние порога ускорения влево", DeviceSensorDataType.RetranslatedAnalog, 173, 4) },
            { Param.EcoDrivingRightAccelerationThresholdState, new Descriptor("EcoDriving. Состояние порога ускорения вправо", DeviceSensorDataType.RetranslatedAnalog, 177, 4) },
            { Param.EcoDrivingVerticalAccelerationThresholdState, new Descriptor("EcoDriving. Состояние порога вертикального ускорения", DeviceSensorDataType.RetranslatedAnalog, 181, 4) },
            { Param.EcoDrivingExceedingDurationTime, new Descriptor("EcoDriving. Время длительности превышения", DeviceSensorDataType.RetranslatedAnalog, 185, 1) },
            { Param.EcoDrivingMaxPositiveAccelValue, new Descriptor("EcoDriving. Максимальное значение положительного ускорения за период", DeviceSensorDataType.RetranslatedAnalog, 186, 1) },
            { Param.EcoDrivingMaxNegativeAccelBrakingPeriod, new Descriptor("EcoDriving. Максимальное значение отрицательного ускорения (торможения) за период", DeviceSensorDataType.RetranslatedAnalog, 187, 1) },
            { Param.EcoDrivingMaximumLateralAccelValue, new Descriptor("EcoDriving. Максимальное значение бокового ускорения за период", DeviceSensorDataType.RetranslatedAnalog, 188, 1) },
            { Param.TouchMemoryId, new Descriptor("Код ключа Touch Memory", DeviceSensorDataType.RetranslatedDigital, 0, 1) },
            { Param.DriverCardId1, new Descriptor("Номер карты водителя. Слот 1", DeviceSensorDataType.RetranslatedDigital, 1, 1) },
            { Param.DriverCardId2, new Descriptor("Номер карты водителя. Слот 2", DeviceSensorDataType.RetranslatedDigital, 2, 1) },
            { Param.Rfid, new Descriptor("Код радиометки RFID", DeviceSensorDataType.RetranslatedDigital, 3, 1) }
        };

        /// <summary>
        /// Wraps _sensors as a read-only view rather than copying it. It must stay declared after
        /// _sensors, because static field initializers run in text order, and wrapping a dictionary
        /// that is still null throws ArgumentNullException.
        /// </summary>
        public static ReadOnlyDictionary<Param, Descriptor> Sensors = new ReadOnlyDictionary<Param, Descriptor>(_sensors);
    }
}
