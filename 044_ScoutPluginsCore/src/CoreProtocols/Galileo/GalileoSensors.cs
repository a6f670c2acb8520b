/*
 * Defines a fixed catalogue that maps each Galileo sensor parameter to a display name, a sensor
 * data type (discrete, analog or digital) and a range of positions given by a start and an item
 * count. A private dictionary is built once when the type is initialized, and callers read it only
 * through the read-only Sensors view keyed by Param. Within each data type the ranges are laid end
 * to end without overlap. Discrete positions run from 0 to 46 and analog positions from 0 to 253,
 * while the single digital entry takes 0 and 1.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Scout.Plugins.Core.Devices;


namespace Scout.Plugins.Core.CoreProtocols.Galileo
{
    /// <summary>
    /// Holds no instance state; all data lives in the static members.
    /// </summary>
    public class GalileoSensors
    {
        /// <summary>
        /// Keys of the catalogue. Each member has exactly one entry in the dictionary, and a
        /// member's place in this list has no bearing on its Position: for example, Mileage is
        /// declared after InputsState yet sits at analog position 0.
        /// </summary>
        public enum Param
        {
            Motion,
            AngleWarning,
            IButtonDetected,
            SimCardMissing,
            InsideGeofence,
            InternalSupplyWarning,
            GpsAntennaWarning,
            InternalPowerBusWarning,
            ExternalPowerWarning,
            Ignition,
            ImpactDetected,
            SecutityMode,
            Alarm,
            OutputsState,
            InputsState,
            Mileage,
            MileageCAN,
            SupplyVoltage,
            AccVoltage,
            AccelX,
            AccelY,
            AccelZ,
            AIN,
            Temperature,
            TempSensorId,
            TotalFuelConsumptionCAN,
            FuelLevelCAN,
            EngineSpeedCAN,
            CoolantTemperature,
            SpeedCAN,
            User_CAN_16Bit,
            User_CAN_32Bit,
            DS1923_Id,
            DS1923_Temperature,
            DS1923_Humidity,
            LLS_FuelLevel,
            LLS_Temperature,
            User_RS232_16Bit,
            User_RS232_8Bit,
            ElectricMeter,
            Fridge_Set_Temerature,
            Fridge_Return_Air_Temerature,
            Fridge_Injected_Air_Temperature,
            Frige_Evaporator_Temperature,
            Fridge_Temerature,
            EcoDrive_Accel,
            EcoDrive_AccToSide,
            EcoDrive_Hit,
            User_32bit,
            GnssJamming,
            GsmJamming,
            IButtonId,
            Can8Bitr,
            Bluetooth,
            Can8Bitr2,
            User_CAN_16Bit2,
            User_CAN_32Bit2
        }

        /// <summary>
        /// The collection initializer throws on a repeated key while the type is being initialized,
        /// and every later use of GalileoSensors then fails. Ranges are contiguous per data type:
        /// OutputsState covers discrete 13 to 28 (13 plus 16 items), so InputsState starts at 29
        /// and ends at 44, leaving 45 and 46 for the jamming flags. A new entry should start where
        /// the last range of its data type ends, at 47 for discrete or 254 for analog, so that
        /// ranges do not overlap.
        /// </summary>
        private static readonly Dictionary<Param, Descriptor> _sensors = new Dictionary<Param, Descriptor>
        {
            {Param.Motion, new Descriptor("Состояние движения", DeviceSensorDataType.RetranslatedDiscrete, 0, 1)},
            {Param.AngleWarning, new Descriptor("Превышение угла наклона", DeviceSensorDataType.RetranslatedDiscrete, 1, 1)},
            {Param.IButtonDetected, new Descriptor("Подключен ключ iButton", DeviceSensorDataType.RetranslatedDiscrete, 2, 1)},
            {Param.SimCardMissing, new Descriptor("SIM-карта не обнаружена", DeviceSensorDataType.RetranslatedDiscrete, 3, 1)},
            {Param.InsideGeofence, new Descriptor("Терминал внутри геозоны", DeviceSensorDataType.RetranslatedDiscrete, 4, 1)},
            {Param.InternalSupplyWarning, new Descriptor("Низкое напряжение внутреннего источника", DeviceSensorDataType.RetranslatedDiscrete, 5, 1)},
            {Param.GpsAntennaWarning, new Descriptor("GPS антенна не подключена", DeviceSensorDataType.RetranslatedDiscrete, 6, 1)},
            {Param.InternalPowerBusWarning, new Descriptor("Низкое напряжение на внутренней шине", DeviceSensorDataType.RetranslatedDiscrete, 7, 1)},
            {Param.ExternalPowerWarning, new Descriptor("Внешнее питание не в норме", DeviceSensorDataType.RetranslatedDiscrete, 8, 1)},
            {Param.Ignition, new Descriptor("Положение ключа зажигания", DeviceSensorDataType.RetranslatedDiscrete, 9, 1)},
            {Param.ImpactDetected, new Descriptor("Зафиксирован удар", DeviceSensorDataType.RetranslatedDiscrete, 10, 1)},
            {Param.SecutityMode, new Descriptor("Сигнализация включена", DeviceSensorDataType.RetranslatedDiscrete, 11, 1)},
            {Param.Alarm, new Descriptor("Сработала тревога", DeviceSensorDataType.RetranslatedDiscrete, 12, 1)},
            {Param.OutputsState, new Descriptor("Состояние выхода", DeviceSensorDataType.RetranslatedDiscrete, 13, 16)},
            {Param.InputsState, new Descriptor("Состояние входа", DeviceSensorDataType.RetranslatedDiscrete, 29, 16)},
            {Param.GnssJamming, new Descriptor("Глушение GPS", DeviceSensorDataType.RetranslatedDiscrete, 45, 1)},
            {Param.GsmJamming, new Descriptor("Глушение GSM", DeviceSensorDataType.RetranslatedDiscrete, 46, 1)},

            {Param.Mileage, new Descriptor("Пробег по навигации", DeviceSensorDataType.RetranslatedAnalog, 0, 1)},
            {Param.SupplyVoltage, new Descriptor("Напряжение питания, мВ", DeviceSensorDataType.RetranslatedAnalog, 1, 1)},
            {Param.AccVoltage, new Descriptor("Напряжение аккумулятора, мВ", DeviceSensorDataType.RetranslatedAnalog, 2, 1)},
            {Param.AccelX, new Descriptor("Ускорение по оси X", DeviceSensorDataType.RetranslatedAnalog, 3, 1)},
            {Param.AccelY, new Descriptor("Ускорение по оси Y", DeviceSensorDataType.RetranslatedAnalog, 4, 1)},
            {Param.AccelZ, new Descriptor("Ускорение по оси Z", DeviceSensorDataType.RetranslatedAnalog, 5, 1)},
            {Param.AIN, new Descriptor("Аналоговый вход", DeviceSensorDataType.RetranslatedAnalog, 6, 10)},
            {Param.Temperature, new Descriptor("Температура", DeviceSensorDataType.RetranslatedAnalog, 16, 8)},
            {Param.TempSensorId, new Descriptor("Идентификатор датчика темпратуры", DeviceSensorDataType.RetranslatedAnalog, 24, 8)},
            {Param.TotalFuelConsumptionCAN, new Descriptor("Полный расход топлива, CAN", DeviceSensorDataType.RetranslatedAnalog, 32, 1)},
            {Param.FuelLevelCAN, new Descriptor("Уровень топлива CAN, %", DeviceSensorDataType.RetranslatedAnalog, 33, 1)},
            {Param.EngineSpeedCAN, new Descriptor("Обороты двигателя, CAN", DeviceSensorDataType.RetranslatedAnalog, 34, 1)},
            {Param.CoolantTemperature, new Descriptor("Температура ОЖ, CAN", DeviceSensorDataType.RetranslatedAnalog, 35, 1)},
            {Param.MileageCAN, new Descriptor("Пробег по CAN", DeviceSensorDataType.RetranslatedAnalog, 36, 1)},
            {Param.SpeedCAN, new Descriptor("Скорость по CAN", DeviceSensorDataType.RetranslatedAnalog, 37, 1)},
            {Param.User_CAN_16Bit, new Descriptor("CAN16BITR", DeviceSensorDataType.RetranslatedAnalog, 38, 5)},
            {Param.User_CAN_16Bit2, new Descriptor("CAN16BITR", DeviceSensorDataType.RetranslatedAnalog, 234, 10)},
            {Param.User_CAN_32Bit, new Descriptor("CAN32BITR", DeviceSensorDataType.RetranslatedAnalog, 43, 5)},
            {Param.User_CAN_32Bit2, new Descriptor("CAN32BITR", DeviceSensorDataType.RetranslatedAnalog, 244, 10)},
            {Param.DS1923_Temperature, new Descriptor("DS1923 Температура", DeviceSensorDataType.RetranslatedAnalog, 48, 8)},
            {Param.DS1923_Id, new Descriptor("DS1923 Идентификатор", DeviceSensorDataType.RetranslatedAnalog, 56, 8)},
            {Param.DS1923_Humidity, new Descriptor("DS1923 Влажность", DeviceSensorDataType.RetranslatedAnalog, 64, 8)},
            {Param.LLS_FuelLevel, new Descriptor("RS485 Уровень топлива", DeviceSensorDataType.RetranslatedAnalog, 72, 16)},
            {Param.LLS_Temperature, new Descriptor("RS485 Температура", DeviceSensorDataType.RetranslatedAnalog, 88, 16)},
            {Param.User_RS232_16Bit, new Descriptor("Настраиваемый параметр RS232 (2 байта)", DeviceSensorDataType.RetranslatedAnalog, 104, 2)},
            {Param.User_RS232_8Bit, new Descriptor("Настраиваемый параметр RS232 (1 байта)", DeviceSensorDataType.RetranslatedAnalog, 106, 2)},
            {Param.ElectricMeter, new Descriptor("Счётчик электроэнергии", DeviceSensorDataType.RetranslatedAnalog, 108, 1)},
            {Param.User_32bit, new Descriptor("Пользовательские данные (4 байта)", DeviceSensorDataType.RetranslatedAnalog, 109, 8)},
            {Param.Fridge_Set_Temerature, new Descriptor("Рефрижерфтор: заданная температура", DeviceSensorDataType.RetranslatedAnalog, 117, 3)},
            {Param.Fridge_Return_Air_Temerature,new Descriptor("Рефрижерфтор: температура возвратного воздуха", DeviceSensorDataType.RetranslatedAnalog, 120, 3)},
            {Param.Fridge_Injected_Air_Temperature,new Descriptor("Рефрижерфтор: температура нагнетаемого воздуха", DeviceSensorDataType.RetranslatedAnalog, 123, 3)},
            {Param.Frige_Evaporator_Temperature,new Descriptor("Рефрижерфтор: температура испарителя", DeviceSensorDataType.RetranslatedAnalog, 126, 3)},
            {Param.Fridge_Temerature, new Descriptor("Рефрижерфтор: температура датчика", DeviceSensorDataType.RetranslatedAnalog, 129, 6)},
            {Param.EcoDrive_Accel, new Descriptor("EcoDrive: ускорение", DeviceSensorDataType.RetranslatedAnalog, 135, 1)},
            {Param.EcoDrive_AccToSide, new Descriptor("EcoDrive: поворот", DeviceSensorDataType.RetranslatedAnalog, 136, 1)},
            {Param.EcoDrive_Hit, new Descriptor("EcoDrive: удар на кочке", DeviceSensorDataType.RetranslatedAnalog, 137, 1)},
            {Param.Can8Bitr, new Descriptor("CAN8BITR", DeviceSensorDataType.RetranslatedAnalog, 138, 16)},
            {Param.Can8Bitr2, new Descriptor("CAN8BITR", DeviceSensorDataType.RetranslatedAnalog, 218, 16)},
            {Param.Bluetooth, new Descriptor("BTTAG", DeviceSensorDataType.RetranslatedAnalog, 154, 64)},
            
            {Param.IButtonId, new Descriptor("Идентификатор iButton", DeviceSensorDataType.RetranslatedDigital, 0, 2)},
        };

        /// <summary>
        /// A read-only view over _sensors that allows lookups by Param but gives callers no way to
        /// add or replace entries.
        /// </summary>
        public static ReadOnlyDictionary<Param, Descriptor> Sensors =
            new ReadOnlyDictionary<Param, Descriptor>(_sensors);

        /// <summary>
        /// Describes where one parameter sits: which data type's position sequence it belongs to
        /// and the block of positions it occupies there.
        /// </summary>
        public struct Descriptor
        {
            /// <summary>
            /// Display name, which is not unique: Can8Bitr and Can8Bitr2 both use CAN8BITR, and the
            /// two user CAN pairs also share names. Their ranges differ, for example 138 to 153
            /// against 218 to 233, so the name alone does not identify a range.
            /// </summary>
            public readonly string Name;
            /// <summary>
            /// Selects which sequence Position counts in. Discrete, analog and digital positions
            /// each start again at 0, so Motion, Mileage and IButtonId all have Position 0 without
            /// clashing.
            /// </summary>
            public readonly DeviceSensorDataType DataType;
            /// <summary>
            /// First position of the block. As a UInt16 it can go beyond 255, though the highest
            /// start in the table is 244.
            /// </summary>
            public readonly UInt16 Position;
            /// <summary>
            /// Number of consecutive positions starting at Position, at most 255 as a byte. A value
            /// of 1 marks a single value, while Bluetooth with 64 covers analog 154 to 217.
            /// </summary>
            public readonly byte MaxItems;

            /// <summary>
            /// Stores the values as given without checking them, so overlapping or out-of-order
            /// ranges are not detected here.
            /// </summary>
            public Descriptor(string name, DeviceSensorDataType dataType, UInt16 position, byte maxItems)
            {
                Name = name;
                DataType = dataType;
                Position = position;
                MaxItems = maxItems;
            }
        }
    }
}
