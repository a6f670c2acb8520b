/*
 * Builds a fixed lookup table that maps each sensor parameter, named by the Param enum, to a
 * Descriptor. Each Descriptor holds a display label, one of three DeviceSensorDataType values, a
 * starting position and how many consecutive items the parameter may occupy. The table is filled
 * once when the class's static fields are first touched, and callers see it only through Sensors,
 * a read-only wrapper. Positions are numbered separately for each data type: VsIgnition,
 * CanFuelConsumed and DiDriverCardId all start at 0, so a position means something only together
 * with its DataType. Apart from the Descriptor constructor, there is no logic here.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Scout.Plugins.Core.Devices;

namespace Scout.Plugins.Core.CoreProtocols.Teltonika
{
    /// <summary>
    /// Holds only static data and two nested types, with no instance members, so an instance offers
    /// nothing beyond the static Sensors field.
    /// </summary>
    public class TeltonikaSensors
    {
        /// <summary>
        /// Members take implicit integer values from 0 in declaration order, so inserting one in
        /// the middle shifts the number of every later member, and anything that casts Param to int
        /// or stores it as a number would then read a different parameter. Declaration order is not
        /// table order: UsDigitalInput2 is declared near the end yet sits at discrete position 11.
        /// </summary>
        public enum Param
        {
            VsIgnition,
            VsIdling,
            DsMovement,
            DsInstantMovement,
            /// <summary>
            /// Its entry takes discrete positions 4 to 6 (Position 4, MaxItems 3), and
            /// UsDigitalOutput continues at 7 to 9. UsDigitalInput2 and UsDigitalOutput2 are
            /// separate entries further on, not extensions of these ranges.
            /// </summary>
            UsDigitalInput,
            UsDigitalOutput,
            CanFuelConsumed,
            CanSpeed_CruiseControlActive,
            CanFuelLevelLiters,
            CanFuelLevelPercentage,
            CanEngineRpm,
            CanEngineLoad,
            CanTotalMileage_FuelLevel,
            CanTotalMileageCounted,
            CanEngineTemperature,
            CanTachoTotalDistance,
            CanSpeedByTacho,
            CanBatteryVoltage,
            CanLoadWeight,
            CanEngineWorktime,
            CanEngineWorktimeCounted,
            /// <summary>
            /// Occupies analog positions 15 to 19 (Position 15, MaxItems 5), which is why
            /// ImpulseCounterFrequency starts at 20 rather than 16.
            /// </summary>
            CanAxleLoads,
            /// <summary>
            /// Its two items at analog 20 and 21 are matched by ImpulseCounterFrequency2 at 190 and
            /// 191. Both carry the same label, so Name cannot tell them apart and the Param key
            /// must be used.
            /// </summary>
            ImpulseCounterFrequency,
            DsExternalVoltage,
            DsBatteryVoltage,
            DsBatteryCurrent,
            DsBatteryPercentage,
            /// <summary>
            /// Five items at analog 26 to 30, and LlsTemperature follows at 31 to 35. The three
            /// Escort entries then take four items each, at 36, 40 and 44, ending at 47 just before
            /// Ul202_02_FuelLevel at 48.
            /// </summary>
            LlsFuelLevel,
            LlsTemperature,
            EscortBleTemperature,
            EscortBleFuelLevel,
            EscortBleBatteryVoltage,
            Ul202_02_FuelLevel,
            Ul202_02_Status,
            GpsFuelUsed,
            GpsFuelRate,
            NavPdop,
            NavHdop,
            ObdEngineLoad,
            ObdCoolantTemperature,
            ObdEngineRpm,
            ObdSpeed,
            ObdFuelLevel,
            ObdFuelRate,
            /// <summary>
            /// Six items at analog 60 to 65, followed by UsAnalogInput at 66. ManualCan2 shares the
            /// same label and carries 64 more items from 114 to 177, ending just before SleepMode
            /// at 178.
            /// </summary>
            ManualCan,
            UsAnalogInput,
            UsPulseCounterDIn,
            VsSpeed,
            VsTripOdometer,
            VsTotalOdometer,
            VsCrashDetection,
            GsmCellId,
            GsmAreaCode,
            /// <summary>
            /// Six items at analog 76 to 81. The TemperatureDallasId entry also has six items, but
            /// it sits at 184 to 189.
            /// </summary>
            TemperatureDallas,
            UltrasonicFuelLevel,
            TemperatureExternal,
            DiEcoScore,
            DiDrivingType,
            BleFuelLevel,
            BleTemperature,
            BleBatteryLevelPercentage,
            BleFuelFrequency,
            /// <summary>
            /// One of five RetranslatedDigital entries, which take digital positions 0 to 4 with
            /// one item each, independent of the discrete and analog numbering.
            /// </summary>
            DiDriverCardId,
            DiAuthIButtonId,
            DiIButtonId,
            DiRfid,
            DiDrivingValue,
            AccelBrake,
            AccelToSide,
            AxisX,
            AxisY,
            AxisZ,
            ManualCan2,
            ImpulseCounterFrequency2,
            SleepMode,
            GNSSStatus,
            ActiveGSMOperator,
            CCIDPart1,
            CCIDPart2,
            CCIDPart3,
            /// <summary>
            /// Discrete position 10, directly after UsDigitalOutput's range of 7 to 9.
            /// </summary>
            SDStatus,
            TemperatureDallasId,
            /// <summary>
            /// Four items at analog 192 to 195, after ImpulseCounterFrequency2's 190 and 191.
            /// ImpulseCounterValue then spans 197 to 199, with FuelCounter at 200.
            /// </summary>
            ImpulseCounterRmp,
            ImpulseCounter,
            ImpulseCounterValue,
            FuelCounter,
            NetworkType,
            NumberOfRecords,
            UsDigitalInput2,
            UsDigitalOutput2,
            UsAnalogInput2,
            TemperaturePCB,
            DiRfidCom2,
            IMSI,
            UltrasonicSoftwareStatus,
            EcoScore,
            WireHumidity,
            BrakeSwitch,
            WheelBasedSpeed,
            ClutchSwitch,
            PTOState,
            AccelerationPedalPosition,
            EngineCurrentLoad,
            EngineTotalFuelUsed,
            EngineSpeed,
            /// <summary>
            /// Fifteen items at analog 222 to 236, the largest block after ManualCan2's 64, so
            /// EngineTotalHoursOfOperation starts at 237.
            /// </summary>
            AxleWeight,
            EngineTotalHoursOfOperation,
            SoftwareVersionSupported,
            DiagnosticsSupported,
            RequestsSupported,
            ServiceDistance,
            DirectionIndication,
            TachographPerformance,
            HandlingInfo,
            SystemEvent,
            EngineCoolantTemperature,
            AmbientAirTemperature,
            FuelRate,
            InstantaneousFuelEconomy,
            PTODriveEngagement,
            HighResolutionEngineTotalFuelUsed,
            GrossCombinationVehicleWeight,
            AdBlueStatus,
            BrakePedalPosition,
            /// <summary>
            /// Analog position 255, the highest value a byte could hold. MILIndicator at 256 and
            /// every later analog entry go past it, which works only because Position is a ushort.
            /// </summary>
            FuelLevel,
            MILIndicator,
            /// <summary>
            /// Four items at analog 257 to 260. DTCDM and DTCTimeDM then take two items each, at
            /// 262 and 264, and the analog numbering ends with EcoDuration at 268.
            /// </summary>
            TellTale,
            AdBlueLevel,
            DTCDM,
            DTCTimeDM,
            EcoMaximum,
            EcoAverage,
            EcoDuration
        }

        /// <summary>
        /// Immutable value type: every field is readonly and is set only by the constructor. A
        /// default Descriptor, such as the out value of a failed TryGetValue on Sensors, has a null
        /// Name, Position 0, MaxItems 0 and the zero value of DeviceSensorDataType. Check the
        /// lookup result rather than the fields.
        /// </summary>
        public struct Descriptor
        {
            /// <summary>
            /// Display label, with the unit in parentheses where there is one, e.g. (мВ) on the
            /// battery voltage entries. Several parameters share one label, so it is not a key.
            /// </summary>
            public readonly string Name;
            /// <summary>
            /// Chooses which position numbering Position belongs to. In this table it is always
            /// RetranslatedDiscrete, RetranslatedAnalog or RetranslatedDigital.
            /// </summary>
            public readonly DeviceSensorDataType DataType;
            /// <summary>
            /// First position of the parameter within its data type's numbering. It is not a key on
            /// its own, because each data type starts again at 0.
            /// </summary>
            public readonly ushort Position;
            /// <summary>
            /// Count of consecutive positions reserved from Position. In this table the next block
            /// of the same type usually starts at Position + MaxItems, e.g. LlsFuelLevel at 26 with
            /// 5 items, then LlsTemperature at 31. Every entry here uses at least 1, and the byte
            /// type caps it at 255.
            /// </summary>
            public readonly byte MaxItems;

            /// <summary>
            /// Copies the four arguments into the fields without any checks, so a null name or a
            /// MaxItems of 0 would be stored as given.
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
        /// The collection initializer calls Add for each pair, so a Param listed twice would throw
        /// ArgumentException during static initialization, and the class would then fail with
        /// TypeInitializationException on first use. This field must stay declared above Sensors:
        /// static field initializers run in textual order, and moving it below would pass null to
        /// the ReadOnlyDictionary constructor. Entries are grouped as discrete, then analog, then
        /// digital, but Dictionary enumeration order is not guaranteed to follow this listing.
        /// </summary>
        private static readonly Dictionary<Param, Descriptor> _sensors = new Dictionary<Param, Descriptor>()
        {
            {Param.VsIgnition, new Descriptor("Состояние ТС. Зажигание", DeviceSensorDataType.RetranslatedDiscrete, 0, 1)},

            {Param.VsIdling, new Descriptor("Состояние ТС. Холостой ход", DeviceSensorDataType.RetranslatedDiscrete, 1, 1)},

            {Param.DsMovement, new Descriptor("Терминал. Датчик движения", DeviceSensorDataType.RetranslatedDiscrete, 2, 1)},

            {Param.DsInstantMovement, new Descriptor("Терминал. Датчик движения (instant)", DeviceSensorDataType.RetranslatedDiscrete, 3, 1)},

            {Param.UsDigitalInput, new Descriptor("Цифровой вход", DeviceSensorDataType.RetranslatedDiscrete, 4, 3)},

            {Param.UsDigitalInput2, new Descriptor("Цифровой вход", DeviceSensorDataType.RetranslatedDiscrete, 11, 1)},

            {Param.UsDigitalOutput, new Descriptor("Цифровой выход", DeviceSensorDataType.RetranslatedDiscrete, 7, 3)},

            {Param.UsDigitalOutput2, new Descriptor("Цифровой выход", DeviceSensorDataType.RetranslatedDiscrete, 12, 2)},

            {Param.SDStatus, new Descriptor("Наличие sd карты", DeviceSensorDataType.RetranslatedDiscrete, 10, 1)},

            {Param.BrakeSwitch, new Descriptor("Датчик педали тормоза", DeviceSensorDataType.RetranslatedDiscrete, 11, 1)},

            {Param.ClutchSwitch, new Descriptor("Датчик педали сцепления", DeviceSensorDataType.RetranslatedDiscrete, 12, 1)},

            {Param.CanFuelConsumed, new Descriptor("CAN. Суммарный расход топлива (л)", DeviceSensorDataType.RetranslatedAnalog, 0, 1)},

            {Param.CanSpeed_CruiseControlActive, new Descriptor("CAN. Скорость (км/ч) / Круиз-контроль", DeviceSensorDataType.RetranslatedAnalog, 1, 1)},

            {Param.CanFuelLevelLiters, new Descriptor("CAN. Уровень топлива (л)", DeviceSensorDataType.RetranslatedAnalog, 2, 1)},

            {Param.CanFuelLevelPercentage, new Descriptor("CAN. Уровень топлива (%)", DeviceSensorDataType.RetranslatedAnalog, 3, 1)},

            {Param.CanEngineRpm, new Descriptor("CAN. Обороты двигателя (об/мин)", DeviceSensorDataType.RetranslatedAnalog, 4, 1)},

            {Param.CanEngineLoad, new Descriptor("CAN. Нагрузка на двигатель (%)", DeviceSensorDataType.RetranslatedAnalog, 5, 1)},

            {Param.CanTotalMileage_FuelLevel, new Descriptor("CAN. Общий пробег (м) / Уровень топлива (%)", DeviceSensorDataType.RetranslatedAnalog, 6, 1)},

            {Param.CanTotalMileageCounted, new Descriptor("CAN. Общий пробег рассчитанный (м)", DeviceSensorDataType.RetranslatedAnalog, 7, 1)},

            {Param.CanEngineTemperature, new Descriptor("CAN. Температура двигателя (°С)", DeviceSensorDataType.RetranslatedAnalog, 8, 1)},

            {Param.CanTachoTotalDistance, new Descriptor("CAN. Пробег по тахометру (м)", DeviceSensorDataType.RetranslatedAnalog, 9, 1)},

            {Param.CanSpeedByTacho, new Descriptor("CAN. Скорость по тахометру (км/ч)", DeviceSensorDataType.RetranslatedAnalog, 10, 1)},

            {Param.CanBatteryVoltage, new Descriptor("CAN. Напряжение аккумулятора (мВ)", DeviceSensorDataType.RetranslatedAnalog, 11, 1)},

            {Param.CanLoadWeight, new Descriptor("CAN. Вес груза (кг)", DeviceSensorDataType.RetranslatedAnalog, 12, 1)},

            {Param.CanEngineWorktime, new Descriptor("CAN. Моточасы (мин)", DeviceSensorDataType.RetranslatedAnalog, 13, 1)},

            {Param.CanEngineWorktimeCounted, new Descriptor("CAN. Моточасы рассчитанные (мин)", DeviceSensorDataType.RetranslatedAnalog, 14, 1) },

            {Param.CanAxleLoads, new Descriptor("CAN. Нагрузка на ось (кг)", DeviceSensorDataType.RetranslatedAnalog, 15, 5)},

            {Param.ImpulseCounterFrequency, new Descriptor("Счетчик импульсов (Гц)", DeviceSensorDataType.RetranslatedAnalog, 20, 2)},

            {Param.ImpulseCounterFrequency2, new Descriptor("Счетчик импульсов (Гц)", DeviceSensorDataType.RetranslatedAnalog, 190, 2)},

            {Param.DsExternalVoltage, new Descriptor("Напряжение внешнего источника питания (В)", DeviceSensorDataType.RetranslatedAnalog, 22, 1)},

            {Param.DsBatteryVoltage, new Descriptor("Напряжение батареи (мВ)", DeviceSensorDataType.RetranslatedAnalog, 23, 1)},

            {Param.DsBatteryCurrent, new Descriptor("Ток батареи (мА)", DeviceSensorDataType.RetranslatedAnalog, 24, 1)},

            {Param.DsBatteryPercentage, new Descriptor("Заряд батареи (%)", DeviceSensorDataType.RetranslatedAnalog, 25, 1)},

            {Param.LlsFuelLevel, new Descriptor("LLS. Уровень топлива", DeviceSensorDataType.RetranslatedAnalog, 26, 5)},

            {Param.LlsTemperature, new Descriptor("LLS. Температура", DeviceSensorDataType.RetranslatedAnalog, 31, 5)},

            {Param.EscortBleTemperature, new Descriptor("ДУТ Escort. Температура", DeviceSensorDataType.RetranslatedAnalog, 36, 4)},

            {Param.EscortBleFuelLevel, new Descriptor("ДУТ Escort. Уровень топлива", DeviceSensorDataType.RetranslatedAnalog, 40, 4)},

            {Param.EscortBleBatteryVoltage, new Descriptor("ДУТ Escort. Напряжение батареи", DeviceSensorDataType.RetranslatedAnalog, 44, 4)},

            {Param.Ul202_02_FuelLevel, new Descriptor("ДУТ UL202-02. Уровень топлива (мм)", DeviceSensorDataType.RetranslatedAnalog, 48, 1)},

            {Param.Ul202_02_Status, new Descriptor("ДУТ UL202-02. Статус датчика", DeviceSensorDataType.RetranslatedAnalog, 49, 1)},

            {Param.GpsFuelUsed, new Descriptor("Полный расход топлива по датчикам GPS (л)", DeviceSensorDataType.RetranslatedAnalog, 50, 1)},

            {Param.GpsFuelRate, new Descriptor("Расход топлива по датчикам GPS (л/100км)", DeviceSensorDataType.RetranslatedAnalog, 51, 1)},

            {Param.NavPdop, new Descriptor("Навигация. PDOP", DeviceSensorDataType.RetranslatedAnalog, 52, 1)},

            {Param.NavHdop, new Descriptor("Навигация. HDOP", DeviceSensorDataType.RetranslatedAnalog, 53, 1)},

            {Param.ObdEngineLoad, new Descriptor("OBD. Нагрузка на двигатель (%)", DeviceSensorDataType.RetranslatedAnalog, 54, 1)},

            {Param.ObdCoolantTemperature, new Descriptor("OBD. Температура антифриза (°C)", DeviceSensorDataType.RetranslatedAnalog, 55, 1)},

            {Param.ObdEngineRpm, new Descriptor("OBD. Обороты двигателя (об/мин)", DeviceSensorDataType.RetranslatedAnalog, 56, 1)},

            {Param.ObdSpeed, new Descriptor("OBD. Скорость (км/ч)", DeviceSensorDataType.RetranslatedAnalog, 57, 1)},

            {Param.ObdFuelLevel, new Descriptor("OBD. Уровень топлива (%)", DeviceSensorDataType.RetranslatedAnalog, 58, 1)},

            {Param.ObdFuelRate, new Descriptor("OBD. Расход топлива (л/100км)", DeviceSensorDataType.RetranslatedAnalog, 59, 1)},

            {Param.ManualCan, new Descriptor("CAN. Пользовательское значение", DeviceSensorDataType.RetranslatedAnalog, 60, 6)},

            {Param.ManualCan2, new Descriptor("CAN. Пользовательское значение", DeviceSensorDataType.RetranslatedAnalog, 114, 64)},

            {Param.UsAnalogInput, new Descriptor("Аналоговый вход (В)", DeviceSensorDataType.RetranslatedAnalog, 66, 2)},

            {Param.UsAnalogInput2, new Descriptor("Аналоговый вход (В)", DeviceSensorDataType.RetranslatedAnalog, 203, 2)},

            {Param.UsPulseCounterDIn, new Descriptor("Счетчик импульсов (DIN)", DeviceSensorDataType.RetranslatedAnalog, 68, 2)},

            {Param.GsmCellId, new Descriptor("GSM Cell ID", DeviceSensorDataType.RetranslatedAnalog, 70, 1)},

            {Param.GsmAreaCode, new Descriptor("GSM Area Code", DeviceSensorDataType.RetranslatedAnalog, 71, 1)},

            {Param.VsSpeed, new Descriptor("Скорость (км/ч)", DeviceSensorDataType.RetranslatedAnalog, 72, 1)},

            {Param.VsTripOdometer, new Descriptor("Пробег за поездку (м)", DeviceSensorDataType.RetranslatedAnalog, 73, 1)},

            {Param.VsTotalOdometer, new Descriptor("Пробег суммарный (м)", DeviceSensorDataType.RetranslatedAnalog, 74, 1)},

            {Param.VsCrashDetection, new Descriptor("Состояние ТС. Датчик аварии", DeviceSensorDataType.RetranslatedAnalog, 75, 1)},

            {Param.TemperatureDallas, new Descriptor("Датчик температуры Dallas", DeviceSensorDataType.RetranslatedAnalog, 76, 6)},

            {Param.UltrasonicFuelLevel, new Descriptor("Ультразвуковой ДУТ", DeviceSensorDataType.RetranslatedAnalog, 82, 2)},

            {Param.TemperatureExternal, new Descriptor("Внешний датчик температуры", DeviceSensorDataType.RetranslatedAnalog, 84, 6)},

            {Param.DiEcoScore, new Descriptor("Баллы EcoScore", DeviceSensorDataType.RetranslatedAnalog, 90, 1)},

            {Param.DiDrivingType, new Descriptor("Стиль вождения (тип)", DeviceSensorDataType.RetranslatedAnalog, 91, 1)},

            {Param.BleFuelLevel, new Descriptor("BLE. Уровень топлива", DeviceSensorDataType.RetranslatedAnalog, 92, 4)},

            {Param.BleTemperature, new Descriptor("BLE. Температура", DeviceSensorDataType.RetranslatedAnalog, 96, 4)},

            {Param.BleBatteryLevelPercentage, new Descriptor("BLE. Заряд батареи", DeviceSensorDataType.RetranslatedAnalog, 100, 4)},

            {Param.BleFuelFrequency, new Descriptor("BLE. Частота на датчике уровня топлива", DeviceSensorDataType.RetranslatedAnalog, 104, 4)},

            {Param.DiDrivingValue, new Descriptor("Стиль вождения (значение)", DeviceSensorDataType.RetranslatedAnalog, 108, 1)},

            {Param.AccelBrake, new Descriptor("Безопасное вождение (Разгон/Торможение)", DeviceSensorDataType.RetranslatedAnalog, 109, 1)},

            {Param.AccelToSide, new Descriptor("Безопасное вождение (Боковое ускорение)", DeviceSensorDataType.RetranslatedAnalog, 110, 1)},

            {Param.AxisX, new Descriptor("Ускорение по оси X", DeviceSensorDataType.RetranslatedAnalog, 111, 1)},

            {Param.AxisY, new Descriptor("Ускорение по оси Y", DeviceSensorDataType.RetranslatedAnalog, 112, 1)},

            {Param.AxisZ, new Descriptor("Ускорение по оси Z", DeviceSensorDataType.RetranslatedAnalog, 113, 1)},

            {Param.SleepMode, new Descriptor("Спящий режим", DeviceSensorDataType.RetranslatedAnalog, 178, 1)},

            {Param.GNSSStatus, new Descriptor("GNSS Status", DeviceSensorDataType.RetranslatedAnalog, 179, 1)},

            {Param.ActiveGSMOperator, new Descriptor("Действующий GSM-оператор", DeviceSensorDataType.RetranslatedAnalog, 180, 1)},

            {Param.CCIDPart1, new Descriptor("CCID часть 1", DeviceSensorDataType.RetranslatedAnalog, 181, 1)},

            {Param.CCIDPart2, new Descriptor("CCID часть 2", DeviceSensorDataType.RetranslatedAnalog, 182, 1)},

            {Param.CCIDPart3, new Descriptor("CCID часть 3", DeviceSensorDataType.RetranslatedAnalog, 183, 1)},

            {Param.TemperatureDallasId, new Descriptor("Id датчика температуры Dallas", DeviceSensorDataType.RetranslatedAnalog, 184, 6)},
            {Param.ImpulseCounterRmp, new Descriptor("Счетчик импульсов (RPM)", DeviceSensorDataType.RetranslatedAnalog, 192, 4)},
            {Param.ImpulseCounter, new Descriptor("Счетчик импульсов", DeviceSensorDataType.RetranslatedAnalog, 196, 1)},
            {Param.ImpulseCounterValue, new Descriptor("Значение счетчика импульсов", DeviceSensorDataType.RetranslatedAnalog, 197, 3)},
            {Param.FuelCounter, new Descriptor("Счетчик топлива", DeviceSensorDataType.RetranslatedAnalog, 200, 1)},
            {Param.NetworkType, new Descriptor("Тип сети", DeviceSensorDataType.RetranslatedAnalog, 201, 1)},
            {Param.NumberOfRecords, new Descriptor("Счетчик записей", DeviceSensorDataType.RetranslatedAnalog, 202, 1)},
            {Param.TemperaturePCB, new Descriptor("Температура (PCB)", DeviceSensorDataType.RetranslatedAnalog, 205, 1)},
            {Param.IMSI, new Descriptor("IMSI", DeviceSensorDataType.RetranslatedAnalog, 206, 1)},
            {Param.UltrasonicSoftwareStatus, new Descriptor("Статус ультразвукового ПО", DeviceSensorDataType.RetranslatedAnalog, 207, 2)},
            {Param.EcoScore, new Descriptor("EcoScore", DeviceSensorDataType.RetranslatedAnalog, 209, 1)},
            {Param.WireHumidity, new Descriptor("Датчик влажности", DeviceSensorDataType.RetranslatedAnalog, 210, 6)},


            {Param.WheelBasedSpeed, new Descriptor("Скорость вращения колеса (км/ч)", DeviceSensorDataType.RetranslatedAnalog, 216, 1)},
            {Param.PTOState, new Descriptor("Состояние ВОМ", DeviceSensorDataType.RetranslatedAnalog, 217, 1)},
            {Param.AccelerationPedalPosition, new Descriptor("Положение педали акселератора (%)", DeviceSensorDataType.RetranslatedAnalog, 218, 1)},
            {Param.EngineCurrentLoad, new Descriptor("Текущая нагрузка на двигатель (%)", DeviceSensorDataType.RetranslatedAnalog, 219, 1)},
            {Param.EngineTotalFuelUsed, new Descriptor("Общий расход топлива двигателем (л)", DeviceSensorDataType.RetranslatedAnalog, 220, 1)},
            {Param.EngineSpeed, new Descriptor("Обороты двигателя (об/мин)", DeviceSensorDataType.RetranslatedAnalog, 221, 1)},
            {Param.AxleWeight, new Descriptor("Нагрузка на ось (кг)", DeviceSensorDataType.RetranslatedAnalog, 222, 15)},
            {Param.EngineTotalHoursOfOperation, new Descriptor("Общее время работы двигателя (ч)", DeviceSensorDataType.RetranslatedAnalog, 237, 1)},
            {Param.SoftwareVersionSupported, new Descriptor("Версия ПО", DeviceSensorDataType.RetranslatedAnalog, 238, 1)},
            {Param.DiagnosticsSupported, new Descriptor("Поддержка диагностики", DeviceSensorDataType.RetranslatedAnalog, 239, 1)},
            {Param.RequestsSupported, new Descriptor("Поддержка запросов", DeviceSensorDataType.RetranslatedAnalog, 240, 1)},
            {Param.ServiceDistance, new Descriptor("Пробег до ТО (км)", DeviceSensorDataType.RetranslatedAnalog, 241, 1)},
            {Param.DirectionIndication, new Descriptor("Индикация направления движения", DeviceSensorDataType.RetranslatedAnalog, 242, 1)},
            {Param.TachographPerformance, new Descriptor("Режим работы тахографа", DeviceSensorDataType.RetranslatedAnalog, 243, 1)},
            {Param.HandlingInfo, new Descriptor("Служебная информация (обработка данных)", DeviceSensorDataType.RetranslatedAnalog, 244, 1)},
            {Param.SystemEvent, new Descriptor("Системные события", DeviceSensorDataType.RetranslatedAnalog, 245, 1)},
            {Param.EngineCoolantTemperature, new Descriptor("Температура охлаждающей жидкости", DeviceSensorDataType.RetranslatedAnalog, 246, 1)},
            {Param.AmbientAirTemperature, new Descriptor("Температура окружающего воздуха", DeviceSensorDataType.RetranslatedAnalog, 247, 1)},
            {Param.FuelRate, new Descriptor("Расход топлива (л/ч)", DeviceSensorDataType.RetranslatedAnalog, 248, 1)},
            {Param.InstantaneousFuelEconomy, new Descriptor("Мгновенный расход топлива (км/л)", DeviceSensorDataType.RetranslatedAnalog, 249, 1)},
            {Param.PTODriveEngagement, new Descriptor("Статус ВОМ", DeviceSensorDataType.RetranslatedAnalog, 250, 1)},
            {Param.HighResolutionEngineTotalFuelUsed, new Descriptor("Общий расход топлива с высокой точностью", DeviceSensorDataType.RetranslatedAnalog, 251, 1)},
            {Param.GrossCombinationVehicleWeight, new Descriptor("Суммарный вес ТС с прицепом", DeviceSensorDataType.RetranslatedAnalog, 252, 1)},
            {Param.AdBlueStatus, new Descriptor("Статус системы AdBlue", DeviceSensorDataType.RetranslatedAnalog, 253, 1)},
            {Param.BrakePedalPosition, new Descriptor("Положение педали тормоза", DeviceSensorDataType.RetranslatedAnalog, 254, 1)},
            {Param.FuelLevel, new Descriptor("Уровень топлива (%)", DeviceSensorDataType.RetranslatedAnalog, 255, 1)},
            {Param.MILIndicator, new Descriptor("Check Engine", DeviceSensorDataType.RetranslatedAnalog, 256, 1)},
            {Param.TellTale, new Descriptor("Индикаторная панель", DeviceSensorDataType.RetranslatedAnalog, 257, 4)},
            {Param.AdBlueLevel, new Descriptor("Уровень AdBlue (%)", DeviceSensorDataType.RetranslatedAnalog, 261, 1)},
            {Param.DTCDM, new Descriptor("Код неисправности (DTC)", DeviceSensorDataType.RetranslatedAnalog, 262, 2)},
            {Param.DTCTimeDM, new Descriptor("Время активации диагностического кода неисправности (DTC)", DeviceSensorDataType.RetranslatedAnalog, 264, 2)},
            {Param.EcoMaximum, new Descriptor("Eco maximum", DeviceSensorDataType.RetranslatedAnalog, 266, 1)},
            {Param.EcoAverage, new Descriptor("Eco average", DeviceSensorDataType.RetranslatedAnalog, 267, 1)},
            {Param.EcoDuration, new Descriptor("Eco duration", DeviceSensorDataType.RetranslatedAnalog, 268, 1)},


            {Param.DiDriverCardId, new Descriptor("Идентификатор карты водителя", DeviceSensorDataType.RetranslatedDigital, 0, 1)},

            {Param.DiAuthIButtonId, new Descriptor("Аутентифицированный идентификатор iButton", DeviceSensorDataType.RetranslatedDigital, 1, 1)},

            {Param.DiIButtonId, new Descriptor("Идентификатор iButton", DeviceSensorDataType.RetranslatedDigital, 2, 1)},

            {Param.DiRfid, new Descriptor("RFID", DeviceSensorDataType.RetranslatedDigital, 3, 1)},

            {Param.DiRfidCom2, new Descriptor("RFID COM2", DeviceSensorDataType.RetranslatedDigital, 4, 1)},
        };

        /// <summary>
        /// Wraps _sensors rather than copying it, and offers no Add, Remove or indexer setter, so
        /// callers cannot change the table. The indexer throws KeyNotFoundException for a Param
        /// without an entry, so use TryGetValue when a key may be missing. Because Descriptor is a
        /// struct with readonly fields, a value returned from a lookup cannot alter the stored
        /// entry.
        /// </summary>
        public static ReadOnlyDictionary<Param, Descriptor> Sensors = new ReadOnlyDictionary<Param, Descriptor>(_sensors);

    }
}
