using System;
using System.Collections.Generic;
using System.Linq;
using Scout.Infrastructure.Geo;
using Scout.Plugins.Core.OnlineData;
using Scout.Plugins.Core.Sensors;
using Scout.Plugins.Core.Sensors.Base;
using Scout.Plugins.Core.Client.Units;

namespace Scout.Plugins.Core.Client.OnlineData
{
    /// <summary>
    /// Набор сведений о состоянии датчиков объекта
    /// </summary>
    public class UnitOnlineData
    {
        /// <summary>
        /// Получает или задает объект TS
        /// </summary>
        public UnitViewModel Unit { get; set; }

        /// <summary>
        /// Получает или задает текстовое описание местоположения объекта
        /// </summary>
        public string Address { get; set; }

        /// <summary>
        /// Получает или задает время установки соединения
        /// </summary>
        public DateTime? ConnectionDateTime { get; set; }

        /// <summary>
        /// Получает или задает время последнего сообщения
        /// </summary>
        public DateTime? LastMessageTime { get; set; }

        /// <summary>
        /// Получает или задает время последних навигационных данных
        /// </summary>
        public DateTime? NavigationTime { get; set; }

        /// <summary>
        /// Получает или задает количество сообщений, полученных в текущем сеансе связи.
        /// </summary>
        public int? TotalMessages { get; set; }

        /// <summary>
        /// Получает или задает текущие навигационные данные ТС
        /// </summary>
        public Navigation? CurrentNavigation { get; set; }

        /// <summary>
        /// Получает или задает последние достоверные навигационные данные ТС
        /// </summary>
        public Navigation? LastValidNavigation { get; set; }

        /// <summary>
        /// Получает или задает значения датчиков ТС
        /// </summary>
        public IReadOnlyList<SensorValue> SensorValues { get; set; }

        /// <summary>
        /// Получает или задает признак достоверности навигации
        /// </summary>
        public bool? IsCurrentNavigationValid { get; set; }

        /// <summary>
        /// Получает признак наличия значений датчиков
        /// </summary>
        public bool HasSensorValues
        {
            // False both when no values were loaded (null) and when the list is empty.
            get { return SensorValues != null && SensorValues.Count > 0; }
        }

        /// <summary>
        /// Получение значения датчика, удовлетворяющего заданному значению
        /// </summary>
        /// <param name="sensorValueRequest">Параметр, который необходимо получить.</param>
        public SensorValue? GetSensorValue(SensorDefinition sensorValueRequest)
        {
            // A null list gives null, which callers cannot tell apart from "no matching sensor".
            if (SensorValues == null)
            {
                return null;
            }
            else if (sensorValueRequest.SensorNumber == null)
            {
                return SensorValues.FirstOrDefault(val => sensorValueRequest.SensorType == val.SensorType
                                                                  && sensorValueRequest.Format == val.Format);
            }
            else
            {
                // With a number, the number, type and format must all match. The first match is
                // returned, so duplicates after it are ignored.
                return SensorValues.FirstOrDefault(val => val.Number == sensorValueRequest.SensorNumber
                                                                  && val.SensorType == sensorValueRequest.SensorType
                                                                  && sensorValueRequest.Format == val.Format);
            }
        }

        /// <summary>
        /// Получение значений датчика, удовлетворяющего заданному значению
        /// </summary>
        /// <param name="sensorValueRequest">Параметр, который необходимо получить.</param>
        public SensorValue[] GetSensorValues(SensorDefinition sensorValueRequest)
        {
            // Returns null rather than an empty array when no values are loaded. A loaded list
            // with no matches gives an empty array.
            if (SensorValues == null)
            {
                return null;
            }
            else if (sensorValueRequest.SensorNumber == null)
            {
                return SensorValues.Where(val => sensorValueRequest.SensorType == val.SensorType
                                                                  && sensorValueRequest.Format == val.Format).ToArray();
            }
            else
            {
                return SensorValues.Where(val => val.Number == sensorValueRequest.SensorNumber
                                                                  && val.SensorType == sensorValueRequest.SensorType
                                                                  && sensorValueRequest.Format == val.Format).ToArray();
            }
        }

        /// <summary>
        /// Получение значения датчика заданного типа.
        /// </summary>
        /// <typeparam name="T">Тип значения датчика.</typeparam>
        /// <param name="sensor">Датчик.</param>
        /// <returns>Найденное значение датчика. null если значение не найдено.</returns>
        public T? GetSensorValue<T>(Sensor<T> sensor) where T : struct
        {
            // Looks only for values in the converted format. A raw value under the same type and
            // number is not matched here.
            var sensorValue = GetSensorValue(new SensorDefinition(sensor.SensorType, sensor.Number, SensorValueFormat.Converted));
            // The conversion is done by the sensor itself. Null is returned only when no value
            // matched.
            return sensorValue == null ? null : sensor.GetValue(sensorValue.Value);
        }

        /// <summary>
        /// Получение сырого значения датчика заданного типа.
        /// </summary>
        /// <typeparam name="T">Тип значения датчика.</typeparam>
        /// <param name="sensor">Датчик.</param>
        /// <returns>Сырое значение датчика. null если значение не найдено.</returns>
        public T? GetSensorRawValue<T>(Sensor<T> sensor) where T : struct
        {
            // Same lookup as the converted case, but it matches only values in the raw format.
            var sensorValue = GetSensorValue(new SensorDefinition(sensor.SensorType, sensor.Number, SensorValueFormat.Raw));
            return sensorValue == null ? null : sensor.GetValue(sensorValue.Value);
        }

        /// <summary>
        /// Получить или задать данные о водителе
        /// </summary>
        public DriverOnlineData DriverOnlineData { get; set; }

        /// <summary>
        /// Получает или задает информацию о текущей смене ТД
        /// </summary>
        public string HingedEquipment { get; set; }

        /// <summary>
        /// Получить или задать пользовательские данные датчиков
        /// </summary>
        public IReadOnlyList<SensorCustomData> SensorCustomDatas { get; set; }
    }
}
