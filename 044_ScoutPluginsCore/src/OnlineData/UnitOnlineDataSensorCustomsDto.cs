/*
 * Per-unit custom sensor texts returned by the sensor customs call. UnitOnlineDataSensorCustomsDto
 * holds a unit id and its list of SensorCustomData. Each entry gives a sensor's type and number
 * together with its name, its measure name and the texts for true and false. Both classes are
 * immutable after construction, and the list is stored as passed.
 */
using System.Collections.Generic;
using Scout.Plugins.Core.Sensors;

namespace Scout.Plugins.Core.OnlineData
{
    public class UnitOnlineDataSensorCustomsDto
    {
        public readonly IReadOnlyList<SensorCustomData> CustomDatas;

        public readonly int UnitId;

        public UnitOnlineDataSensorCustomsDto(int unitId, IReadOnlyList<SensorCustomData> customDatas)
        {
            UnitId = unitId;
            CustomDatas = customDatas;
        }
    }

    public class SensorCustomData
    {
        /// <summary>
        /// The type and number pair is the same one that FullOnlineDataSensorValue carries.
        /// </summary>
        public readonly SensorType SensorType;
        public readonly ushort SensorNumber;
        public readonly string SensorName;
        public readonly string MeasureName;
        public readonly string TrueText;
        public readonly string FalseText;

        public SensorCustomData(
            SensorType sensorType,
            ushort sensorNumber,
            string sensorName,
            string measureName,
            string trueText,
            string falseText)
        {
            SensorType = sensorType;
            SensorNumber = sensorNumber;
            SensorName = sensorName;
            MeasureName = measureName;
            TrueText = trueText;
            FalseText = falseText;
        }
    }
}
