/*
 * Maps each Omnicomm parameter to a fixed sensor slot: a label, a sensor data type, a starting
 * position and how many consecutive items it spans. Positions are counted separately for each data
 * type. Within a type, one entry's range ends where the next begins. The table is built once, when
 * the type is initialized, and shared through a read-only wrapper.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Scout.Plugins.Core.Devices;

namespace Scout.Plugins.Core.CoreProtocols.Omnicomm {
  public class OmnicommSensors {

    /// <summary>
    /// Each of the 29 members has exactly one entry in the table below. A member added here without
    /// an entry there makes any lookup by that key fail.
    /// </summary>
    public enum Param {
      Ignition,
      Gsm,
      Gnss,
      Roaming,
      Power,
      Alarm,
      Tamper,
      Output,
      VoiceCall,
      GnssJamming,
      GsmJamming,
      AccMalfunction,
      Mileage,
      SpeedBySensor,
      EngineSpeedBySensor,
      UBoard,
      BatLife,
      UniValue,
      LlsTemperature,
      LlsFuelLevel,
      OneWireTemperature,
      FuelLevelJ1939,
      EngineSpeedJ1939,
      MileageJ1939,
      EngineHoursJ1939,
      TotalFuelConsumptionJ1939,
      FuelLevelModbus,
      IButtonId,
      TachoId,
    }

    /// <summary>
    /// One sensor slot. Name is a display label and is not used as a key. Position and MaxItems
    /// only make sense together with DataType.
    /// </summary>
    public struct Descriptor {
      public readonly string Name;
      public readonly DeviceSensorDataType DataType;
      /// <summary>
      /// Zero-based index of the first item within the numbering of its own DataType. Discrete,
      /// analog and digital slots each start again at 0.
      /// </summary>
      public readonly ushort Position;
      /// <summary>
      /// Number of consecutive positions this parameter occupies. For example, UniValue starts at
      /// analog position 5 with 6 items, so it covers positions 5 to 10, and the next analog entry
      /// starts at 11.
      /// </summary>
      public readonly byte MaxItems;

      public Descriptor (string name, DeviceSensorDataType dataType, ushort position, byte maxItems)
      {
        Name = name;
        DataType = dataType;
        Position = position;
        MaxItems = maxItems;
      }
    }

    /// <summary>
    /// Within each data type, Position plus MaxItems equals the next entry's Position. For example,
    /// LlsFuelLevel is at 19 with 8 items and OneWireTemperature follows at 27. Discrete slots
    /// cover 0 to 11, analog slots 0 to 41 (FuelLevelModbus at 41 with 1 item), and digital slots 0
    /// to 2. A new or resized entry must keep the ranges from overlapping. A duplicate key throws
    /// while the type is being initialized.
    /// </summary>
    private static readonly Dictionary<Param, Descriptor> _sensors = new Dictionary<Param, Descriptor> {
      {Param.Ignition , new Descriptor("Положение ключа зажигания", DeviceSensorDataType.RetranslatedDiscrete, 0, 1)},
      {Param.Gsm , new Descriptor("Наличие связи GSM", DeviceSensorDataType.RetranslatedDiscrete, 1, 1)},
      {Param.Gnss , new Descriptor("Корректность данных GPS", DeviceSensorDataType.RetranslatedDiscrete, 2, 1)},
      {Param.Roaming , new Descriptor("Нахождение в роуминге", DeviceSensorDataType.RetranslatedDiscrete, 3, 1)},
      {Param.Power , new Descriptor("Резервное питание", DeviceSensorDataType.RetranslatedDiscrete, 4, 1)},
      {Param.Alarm , new Descriptor("Тревожная кнопка", DeviceSensorDataType.RetranslatedDiscrete, 5, 1)},
      {Param.Tamper , new Descriptor("Вскрытие устройства", DeviceSensorDataType.RetranslatedDiscrete, 6, 1)},
      {Param.Output , new Descriptor("Состояние дискретного выхода", DeviceSensorDataType.RetranslatedDiscrete, 7, 1)},
      {Param.VoiceCall , new Descriptor("Состояние кнопки голосового вызова", DeviceSensorDataType.RetranslatedDiscrete, 8, 1)},
      {Param.GnssJamming , new Descriptor("Глушение GPS", DeviceSensorDataType.RetranslatedDiscrete, 9, 1)},
      {Param.GsmJamming , new Descriptor("Глушение GSM", DeviceSensorDataType.RetranslatedDiscrete, 10, 1)},
      {Param.AccMalfunction , new Descriptor("Неисправность аккумулятора", DeviceSensorDataType.RetranslatedDiscrete, 11, 1)},

      {Param.Mileage , new Descriptor("Пробег", DeviceSensorDataType.RetranslatedAnalog, 0, 1)},
      {Param.SpeedBySensor , new Descriptor("Скорость по датчику", DeviceSensorDataType.RetranslatedAnalog, 1, 1)},
      {Param.EngineSpeedBySensor , new Descriptor("Обороты по датчику", DeviceSensorDataType.RetranslatedAnalog, 2, 1)},
      {Param.UBoard , new Descriptor("Напряжение питания", DeviceSensorDataType.RetranslatedAnalog, 3, 1)},
      {Param.BatLife , new Descriptor("Уровень заряда резервного источника питания", DeviceSensorDataType.RetranslatedAnalog, 4, 1)},
      {Param.UniValue , new Descriptor("Универсальный вход", DeviceSensorDataType.RetranslatedAnalog, 5, 6)},
      {Param.LlsTemperature , new Descriptor("Температура с датчика LLS", DeviceSensorDataType.RetranslatedAnalog, 11, 8)},
      {Param.LlsFuelLevel , new Descriptor("Уровень топлива с датчика LLS", DeviceSensorDataType.RetranslatedAnalog, 19, 8)},
      {Param.OneWireTemperature , new Descriptor("Температура с датчика 1Wire", DeviceSensorDataType.RetranslatedAnalog, 27, 8)},
      {Param.FuelLevelJ1939 , new Descriptor("Уровень топлива, J1939. Бак", DeviceSensorDataType.RetranslatedAnalog, 35, 2)},
      {Param.EngineSpeedJ1939 , new Descriptor("Обороты двигателя, J1939", DeviceSensorDataType.RetranslatedAnalog, 37, 1)},
      {Param.MileageJ1939 , new Descriptor("Общий пробег, J1939", DeviceSensorDataType.RetranslatedAnalog, 38, 1)},
      {Param.EngineHoursJ1939, new Descriptor("Общее время работы двигателя, J1939", DeviceSensorDataType.RetranslatedAnalog, 39, 1)},
      {Param.TotalFuelConsumptionJ1939, new Descriptor("Полный расход топлива, J1939", DeviceSensorDataType.RetranslatedAnalog, 40, 1)},
      {Param.FuelLevelModbus , new Descriptor("Уровень топлива Modbus", DeviceSensorDataType.RetranslatedAnalog, 41, 1)},

      {Param.IButtonId , new Descriptor("Идентификатор iButton", DeviceSensorDataType.RetranslatedDigital, 0, 2)},
      {Param.TachoId , new Descriptor("Идентификатор карты тахографа", DeviceSensorDataType.RetranslatedDigital, 2, 1)},
    };

    /// <summary>
    /// Wraps the private dictionary instead of copying it, so callers can look entries up but
    /// cannot add or remove any through this view.
    /// </summary>
    public static ReadOnlyDictionary<Param, Descriptor> Sensors = new ReadOnlyDictionary<Param, Descriptor>(_sensors);

  }
}
