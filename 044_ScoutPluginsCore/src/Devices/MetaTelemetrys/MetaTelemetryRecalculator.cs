/*
 * Recomputes a device's daily MetaTelemetryMessage from a list of extended messages. It walks
 * every sensor reading and tracks, per data source type and port, the earliest and latest reading
 * by message time. It also notes whether any message is invisible. The tracked values are copied
 * into immutable SensorMetaData objects for the result.
 */
using System;
using System.Collections.Generic;
using Scout.Infrastructure.Devices;

namespace Scout.Plugins.Core.Devices.MetaTelemetrys
{
    public class MetaTelemetryRecalculator
    {
        /// <summary>
        /// A null dayMessages gives an empty metadata map and a count of 0. A non-null
        /// hasChangedVisibilityCustomValue overrides the computed flag.
        /// </summary>
        public static MetaTelemetryMessage Recalc(List<DeviceMessageExtended> dayMessages, DeviceId deviceId, DateTime dataDateUtc, DateTime updateTimeUtc, bool tooManyMessages, bool? hasChangedVisibilityCustomValue = null)
        {
            var groupedSensorsData = new Dictionary<DeviceSensorIdentity, SensorMetaEditData>();
            var hasChangedVisibility = false;

            if (dayMessages != null)
            {
                foreach (var messageExtended in dayMessages)
                {
                    // Null entries and entries without a Message are skipped, but they still count
                    // toward TotalMessageCount.
                    if (messageExtended?.Message != null)
                    {
                        var message = messageExtended.Message;
                        
                        // One invisible message is enough to set the flag for the whole day.
                        if (!messageExtended.IsVisible)
                        {
                            hasChangedVisibility = true;
                        }

                        if (message.Sensors != null)
                        {
                            foreach (var sensorData in message.Sensors)
                            {
                                var key = new DeviceSensorIdentity(sensorData.DataSourceType, sensorData.SensorPort);
                                // The first reading for a key becomes both earliest and latest.
                                if (!groupedSensorsData.TryGetValue(key, out var meta) || meta == null)
                                {
                                    meta = new SensorMetaEditData
                                    {
                                        EarliestSensorData = sensorData,
                                        EarliestTimestampUtc = message.MessageTimeUtc,
                                        LatestSensorData = sensorData,
                                        LatestTimestampUtc = message.MessageTimeUtc
                                    };
                                    groupedSensorsData[key] = meta;
                                }
                                else
                                {
                                    // The comparisons are strict, so on equal timestamps the
                                    // reading seen first is kept. Example: readings at 10:00,
                                    // 09:00 and 10:00 leave latest as the first 10:00 reading and
                                    // earliest as 09:00.
                                    if (message.MessageTimeUtc > meta.LatestTimestampUtc)
                                    {
                                        meta.LatestTimestampUtc = message.MessageTimeUtc;
                                        meta.LatestSensorData = sensorData;
                                    }
                                    if (message.MessageTimeUtc < meta.EarliestTimestampUtc)
                                    {
                                        meta.EarliestTimestampUtc = message.MessageTimeUtc;
                                        meta.EarliestSensorData = sensorData;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // The mutable tracking objects are converted into immutable SensorMetaData under the
            // same keys.
            var sensorMetaDatas = new Dictionary<DeviceSensorIdentity, SensorMetaData>(groupedSensorsData?.Count ?? 0);

            if (groupedSensorsData != null)
            {
                foreach (var kv in groupedSensorsData)
                {
                    var data = kv.Value;
                    if (data != null)
                    {
                        sensorMetaDatas[kv.Key] = new SensorMetaData(data.LatestSensorData, data.LatestTimestampUtc, data.EarliestSensorData, data.EarliestTimestampUtc);
                    }
                }
            }

            // The count comes from dayMessages.Count, so it includes entries skipped as null.
            return new MetaTelemetryMessage(deviceId, dataDateUtc, updateTimeUtc, sensorMetaDatas, dayMessages?.Count ?? 0, tooManyMessages, hasChangedVisibilityCustomValue ?? hasChangedVisibility);
        }
    }

    /// <summary>
    /// Mutable working copy of SensorMetaData, used only while the recalculator scans messages.
    /// </summary>
    internal class SensorMetaEditData
    {
        public DeviceSensorData LatestSensorData { get; set; }
        public DateTime LatestTimestampUtc { get; set; }

        public DeviceSensorData EarliestSensorData { get; set; }
        public DateTime EarliestTimestampUtc { get; set; }
    }
}
