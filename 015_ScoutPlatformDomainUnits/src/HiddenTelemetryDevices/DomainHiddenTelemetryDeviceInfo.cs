/*
 * Holds one record per storage device id: the earliest and latest hidden telemetry times and the
 * time of the last change action. A static class alongside it supplies a domain identifier and a
 * table name for these records.
 */
using System;

namespace Scout.Platform.Domain.Units.HiddenTelemetryDevices {
    /// <summary>
    /// Each field is readonly and set only in the constructor, which passes its values through
    /// unchecked, so nothing enforces that the earliest time precedes the latest.
    /// </summary>
    public sealed class DomainHiddenTelemetryDeviceInfo {
        public readonly int                     StorageDeviceId;
        public readonly DateTime                EarliestHiddenTelemetryTimeUtc;
        public readonly DateTime                LatestHiddenTelemetryTimeUtc;
        public readonly DateTime                LastChangeActionTimeUtc;

        public DomainHiddenTelemetryDeviceInfo ( int storageDeviceId , DateTime earliestHiddenTelemetryTimeUtc , DateTime latestHiddenTelemetryTimeUtc , DateTime lastChangeActionTimeUtc ) {
            StorageDeviceId                 = storageDeviceId;
            EarliestHiddenTelemetryTimeUtc  = earliestHiddenTelemetryTimeUtc;
            LatestHiddenTelemetryTimeUtc    = latestHiddenTelemetryTimeUtc;
            LastChangeActionTimeUtc         = lastChangeActionTimeUtc;
        }
    }

    public static class DomainHiddenTelemetryDeviceInfoMetadata {
        public static Guid      DomainId            = new Guid("7EC94AD0-376C-40CF-A7D6-1C4FD22603F1");
        public static String    TableName           = "hidden_telemetry_deviceinfo";
    }
}
