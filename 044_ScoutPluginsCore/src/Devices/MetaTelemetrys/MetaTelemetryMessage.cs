/*
 * Holds per-device, per-day telemetry metadata. For each sensor it keeps the earliest and latest
 * reading seen, along with message totals and flags. MetaTelemetryRecalculator builds these
 * objects from a day's messages. MetaTelemetryWriter and MetaTelemetryReader carry them through a
 * versioned binary format. All properties are set once through the constructors.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Scout.Infrastructure.Devices;


namespace Scout.Plugins.Core.Devices.MetaTelemetrys
{
    /// <summary>
    /// The binary layout used by the reader and writer in this namespace comes from their explicit
    /// write and read order, not from member attributes.
    /// </summary>
    [DataContract]
    public class MetaTelemetryMessage
    {
        public DeviceId DeviceId { get; private set; }
        public DateTime DataDateUtc { get; private set; }
        public DateTime UpdateTimestampUtc { get; private set; }
        /// <summary>
        /// Keyed by data source type and sensor port. The reader rebuilds these keys from each
        /// LatestSensorData.
        /// </summary>
        public IReadOnlyDictionary<DeviceSensorIdentity, SensorMetaData> SensorMetaDatas { get; private set; }
        /// <summary>
        /// When built by the recalculator, this equals the number of entries in the day's message
        /// list.
        /// </summary>
        public long TotalMessageCount { get; private set; }
        public bool TooManyMessages { get; private set; }
        /// <summary>
        /// True when any message of the day was not visible, unless the caller overrides it.
        /// Messages read in version 1 always report false.
        /// </summary>
        public bool HasChangedVisibility { get; private set; }

        public MetaTelemetryMessage(DeviceId deviceId, DateTime dataDateUtc, DateTime updateTimestampUtc, 
            IReadOnlyDictionary<DeviceSensorIdentity, SensorMetaData> sensorMetaDatas, long totalMessageCount, bool tooManyMessages, bool hasChangedVisibility)
        {
            DeviceId = deviceId;
            DataDateUtc = dataDateUtc;
            UpdateTimestampUtc = updateTimestampUtc;
            SensorMetaDatas = sensorMetaDatas;
            TotalMessageCount = totalMessageCount;
            TooManyMessages = tooManyMessages;
            HasChangedVisibility = hasChangedVisibility;
        }
    }
    /// <summary>
    /// Earliest and latest reading of one sensor, each with the timestamp of the message that
    /// carried it.
    /// </summary>
    public class SensorMetaData
    {
        public DeviceSensorData LatestSensorData { get; private set; }
        public DateTime LatestTimestampUtc { get; private set; }
        public DeviceSensorData EarliestSensorData { get; private set; }
        public DateTime EarliestTimestampUtc { get; private set; }
        public SensorMetaData(DeviceSensorData latestSensorData, DateTime latestTimestampUtc, DeviceSensorData earliestSensorData, DateTime earliestTimestampUtc)
        {
            LatestSensorData = latestSensorData;
            LatestTimestampUtc = latestTimestampUtc;
            EarliestSensorData = earliestSensorData;
            EarliestTimestampUtc = earliestTimestampUtc;
        }
    }
}
