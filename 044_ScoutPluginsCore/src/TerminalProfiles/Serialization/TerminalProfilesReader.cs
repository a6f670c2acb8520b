/*
 * Reads a filter-settings request in its versioned form. Version 1 is a collection of terminal ids
 * followed by nullable navigation validation options. ReadNavigationValidationOptionsV1 reads
 * fifteen values in a fixed order that must match WriteNavigationValidationOptions exactly, since
 * the stream carries no field names.
 */
using System;
using Scout.Plugins.Core.NavigationValidation;
using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.TerminalProfiles.Serialization
{
    /// <summary>
    /// Десериализатор запроса на применения фильтра навигации к терминалам.
    /// </summary>
    public partial class TerminalProfilesReader
    {
        private ApplyFilterSettingsRequest ReadApplyFilterSettingsRequestWithVersion(DeserializationStream stream, byte version)
        {
            if (version == 1)
            {
                return ReadApplyFilterSettingsRequestV1(stream);
            }

            // Any version other than 1 throws instead of returning null; version 2, for example,
            // gives the message "ApplyFilterSettingsRequest 2".
            throw new NotSupportedException(string.Format("ApplyFilterSettingsRequest {0}", version));
        }

        private ApplyFilterSettingsRequest ReadApplyFilterSettingsRequestV1(DeserializationStream stream)
        {
            var terminalIds = stream.ReadCollection
                (
                    stream.ReadInt32
                );

            var filterOptions = stream.ReadNullableClass
                (
                    ReadNavigationValidationOptionsV1
                );

            return new ApplyFilterSettingsRequest(terminalIds, filterOptions);
        }

        private NavigationValidationOptions ReadNavigationValidationOptionsV1(DeserializationStream stream)
        {
            // Each read takes the next value in writer order. Swapping two reads of the same type,
            // such as the two speed doubles, would silently exchange their values rather than
            // fail.
            var minSatCount = stream.ReadInt32();
            var minKmhSpeed = stream.ReadDouble();
            var minParkingDuration = stream.ReadTimeSpan();
            var maxKmhSpeed = stream.ReadDouble();
            var minBreakDuration = stream.ReadTimeSpan();
            var minMovementMileageKM = stream.ReadDouble();
            var motorSensorAdjustment = stream.ReadBoolean();
            var smoothingVelocityThresholdKmh = stream.ReadDouble();
            var smoothingAccelerationThresholdKmhs = stream.ReadDouble();
            var minTralMileageKm = stream.ReadDouble();
            var mileageUseAltitude = stream.ReadBoolean();
            // The last four counts are optional ints read through the nullable helper, so an unset
            // count stays null instead of becoming zero.
            var locationAccuracyPlacesCount = stream.ReadNullable(stream.ReadInt32);
            var altitudeMAccuracyPlacesCount = stream.ReadNullable(stream.ReadInt32);
            var speedKmhAccuracyPlacesCount = stream.ReadNullable(stream.ReadInt32);
            var mileageKmAccuracyPlacesCount = stream.ReadNullable(stream.ReadInt32);

            return new NavigationValidationOptions
            {
                MinSatelliteCount = minSatCount,
                MinMovementSpeedKmh = minKmhSpeed,
                MinParkingDuration = minParkingDuration,
                MaxMovementSpeedKmh = maxKmhSpeed,
                MinBreakDuration = minBreakDuration,
                MinMovementMileageKm = minMovementMileageKM,
                MotorSensorAdjustment = motorSensorAdjustment,
                SmoothingVelocityThresholdKmh = smoothingVelocityThresholdKmh,
                SmoothingAccelerationThresholdKmhs = smoothingAccelerationThresholdKmhs,
                MinTralMileageKm = minTralMileageKm,
                MileageUseAltitude = mileageUseAltitude,
                LocationAccuracyPlacesCount = locationAccuracyPlacesCount,
                AltitudeMAccuracyPlacesCount = altitudeMAccuracyPlacesCount,
                SpeedKmhAccuracyPlacesCount = speedKmhAccuracyPlacesCount,
                MileageKmAccuracyPlacesCount = mileageKmAccuracyPlacesCount
            };
        }
    }
}
