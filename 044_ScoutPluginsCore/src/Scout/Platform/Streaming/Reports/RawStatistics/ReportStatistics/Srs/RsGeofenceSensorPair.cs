/*
 * Immutable value type that pairs a geofence id with a sensor id; equality compares both fields,
 * and the hash mixes them consistently with that equality.
 */
namespace Scout.Platform.Streaming.Reports.RawStatistics.ReportStatistics.Srs
{
    public struct RsGeofenceSensorPair
    {
        public RsGeofenceSensorPair(int geofenceId, ushort sensonrId)
        {
            GeofenceId = geofenceId;
            SensonrId = sensonrId;
        }

        public int GeofenceId { get; }
        public ushort SensonrId { get; }


        public override int GetHashCode()
        {
            // Multiplying the geofence hash by 397 before the XOR keeps swapped pairs apart: (1,2)
            // gives 399 and (2,1) gives 795, while a plain XOR would give 3 for both.
            return GeofenceId.GetHashCode()*397 ^ SensonrId.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            return obj is RsGeofenceSensorPair && Equals((RsGeofenceSensorPair)obj);
        }

        public bool Equals(RsGeofenceSensorPair obj)
        {
            return Equals(obj.GeofenceId, GeofenceId) && Equals(obj.SensonrId, SensonrId);
        }
    }
}
