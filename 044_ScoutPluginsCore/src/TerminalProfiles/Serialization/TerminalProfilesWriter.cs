/*
 * Writes the body of a filter-settings request: the terminal ids as a collection, then the
 * nullable navigation options. The fifteen option values go out in the fixed order
 * ReadNavigationValidationOptionsV1 reads them. The four accuracy counts use the nullable form so
 * an unset value comes back as null rather than zero.
 */
using Scout.Plugins.Core.NavigationValidation;
using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.TerminalProfiles.Serialization
{
    public partial class TerminalProfilesWriter
    {
        private void WriteApplyFilterSettingsRequest(SerializationStream stream, ApplyFilterSettingsRequest data)
        {
            // The version byte has already been written by the public writer before this body
            // starts.
            stream.WriteCollection
                (
                    data.TerminalIds,
                    stream.Write
                );

            stream.WriteNullableClass
                (
                    data.FiltrationOptions,
                    WriteNavigationValidationOptions
                );
        }

        private void WriteNavigationValidationOptions(SerializationStream stream, NavigationValidationOptions data)
        {
            stream.Write(data.MinSatelliteCount);
            stream.Write(data.MinMovementSpeedKmh);
            stream.Write(data.MinParkingDuration);
            stream.Write(data.MaxMovementSpeedKmh);
            stream.Write(data.MinBreakDuration);
            stream.Write(data.MinMovementMileageKm);
            stream.Write(data.MotorSensorAdjustment);
            stream.Write(data.SmoothingVelocityThresholdKmh);
            stream.Write(data.SmoothingAccelerationThresholdKmhs);
            stream.Write(data.MinTralMileageKm);
            stream.Write(data.MileageUseAltitude);
            stream.WriteNullable
                (
                    data.LocationAccuracyPlacesCount,
                    stream.Write
                );

            stream.WriteNullable
                (
                    data.AltitudeMAccuracyPlacesCount,
                    stream.Write
                );

            stream.WriteNullable
                (
                    data.SpeedKmhAccuracyPlacesCount,
                    stream.Write
                );

            stream.WriteNullable
                (
                    data.MileageKmAccuracyPlacesCount,
                    stream.Write
                );
        }
    }
}
