/*
 * Holds the thresholds used to filter navigation points, with defaults applied by SetDefaults, and
 * converts them to and from one colon-separated string. Serialize writes 17 fields in a fixed
 * order. Deserialize resets to defaults and then overwrites each field present, so shorter strings
 * leave the trailing settings at their default values. The field positions are the shared contract
 * between the two methods.
 */
using System;
using System.Text;

namespace Scout.Plugins.Core.NavigationValidation
{
    public class NavigationValidationOptions
    {
        /// <summary>
        /// Used to split fields in both directions, so no serialized value may contain a colon.
        /// </summary>
        private const char Separator = ':';

        public NavigationValidationOptions()
        {
            SetDefaults();
        }

        /// <summary>
        /// Called by the constructor and at the start of Deserialize.
        /// FuelEstimationVolumeLAccuracyPlacesCount is not reset here, so after a Deserialize from
        /// a string with fewer than 17 fields it keeps its previous value.
        /// </summary>
        public void SetDefaults()
        {
            MinSatelliteCount = 4;
            MinMovementSpeedKmh = 5;
            MinParkingDuration = TimeSpan.FromMinutes(10);
            MaxMovementSpeedKmh = 160;
            MinBreakDuration = TimeSpan.FromMinutes(20);
            MinMovementMileageKm = 0.2;
            MotorSensorAdjustment = false;
            SmoothingVelocityThresholdKmh = 60;
            SmoothingAccelerationThresholdKmhs = 5;
            MinTralMileageKm = 0.02;
            MileageUseAltitude = false;
            LocationAccuracyPlacesCount = null;
            AltitudeMAccuracyPlacesCount = null;
            SpeedKmhAccuracyPlacesCount = null;
            MileageKmAccuracyPlacesCount = null;
        }
        
        public int MinSatelliteCount { get; set; }

        public double MinMovementSpeedKmh { get; set; }

        public double MaxMovementSpeedKmh { get; set; }

        public double MinMovementMileageKm { get; set; }

        public double SmoothingVelocityThresholdKmh { get; set; }

        public double SmoothingAccelerationThresholdKmhs { get; set; }

        public TimeSpan MinParkingDuration { get; set; }

        public TimeSpan MinBreakDuration { get; set; }

        public bool MotorSensorAdjustment { get; set; }

        public double MinTralMileageKm { get; set; }

        public bool MileageUseAltitude { get; set; }

        #region Accuracy

        public int? LocationAccuracyPlacesCount { get; set; }
        public int? AltitudeMAccuracyPlacesCount { get; set; }
        public int? SpeedKmhAccuracyPlacesCount { get; set; }
        public int? MileageKmAccuracyPlacesCount { get; set; }
        #endregion


        #region FuelEstimation

        public int? FuelEstimationVolumeLAccuracyPlacesCount { get; set; }

        #endregion


        /// <summary>
        /// Produces fields 0 to 16 in this order: satellites, min speed, max speed, min mileage,
        /// motor flag, parking seconds, break seconds, smoothing velocity, smoothing acceleration,
        /// min tral mileage, a constant 0, altitude flag, then the five accuracy counts.
        /// </summary>
        public string Serialize()
        {
            var sb = new StringBuilder();
            sb.Append(MinSatelliteCount);
            sb.Append(Separator);
            sb.Append(MinMovementSpeedKmh);
            sb.Append(Separator);
            sb.Append(MaxMovementSpeedKmh);
            sb.Append(Separator);
            sb.Append(MinMovementMileageKm);
            sb.Append(Separator);
            sb.Append(MotorSensorAdjustment);
            sb.Append(Separator);
            // Durations are stored as whole seconds. For example, the default 10 minutes gives
            // 600, and 90.6 seconds would round to 91.
            sb.Append((int)Math.Round(MinParkingDuration.TotalSeconds));
            sb.Append(Separator);
            sb.Append((int)Math.Round(MinBreakDuration.TotalSeconds));
            sb.Append(Separator);
            sb.Append(SmoothingVelocityThresholdKmh);
            sb.Append(Separator);
            sb.Append(SmoothingAccelerationThresholdKmhs);
            sb.Append(Separator);
            sb.Append(MinTralMileageKm);
            sb.Append(Separator);
            // Field 10 is always written as 0, and Deserialize skips index 10, so the slot only
            // keeps later positions in place.
            sb.Append(0);
            sb.Append(Separator);
            // Booleans append as True or False, which Convert.ToBoolean reads back.
            sb.Append(MileageUseAltitude);
            sb.Append(Separator);

            // A null count becomes an empty field between separators. Deserialize turns an empty
            // field back into null.
            if (LocationAccuracyPlacesCount != null)
            {
                sb.Append(LocationAccuracyPlacesCount.Value);
            }
            sb.Append(Separator);
            if (AltitudeMAccuracyPlacesCount != null)
            {
                sb.Append(AltitudeMAccuracyPlacesCount.Value);
            }
            sb.Append(Separator);
            if (SpeedKmhAccuracyPlacesCount != null)
            {
                sb.Append(SpeedKmhAccuracyPlacesCount.Value);
            }
            sb.Append(Separator);
            if (MileageKmAccuracyPlacesCount != null)
            {
                sb.Append(MileageKmAccuracyPlacesCount.Value);
            }
            sb.Append(Separator);
            // The last field has no trailing separator, so a fully serialized string splits into
            // exactly 17 items.
            if (FuelEstimationVolumeLAccuracyPlacesCount != null)
            {
                sb.Append(FuelEstimationVolumeLAccuracyPlacesCount.Value);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Overwrites this instance in place rather than returning a new one.
        /// </summary>
        public void Deserialize(string data)
        {
            // Null input leaves every current value untouched. It does not even reset the
            // defaults.
            if (data == null)
            {
                return;
            }

            // Resetting first means any field missing from a short string falls back to its
            // default instead of a stale value.
            SetDefaults();

            // An empty string splits into one empty item. Convert.ToInt32 then throws a
            // FormatException on items[0].
            var items = data.Split(Separator);
            // Each guard reads a field only if the string reaches that position. For example,
            // "6:10" sets MinSatelliteCount to 6 and MinMovementSpeedKmh to 10 and keeps every
            // other default.
            if (items.Length > 0)
            {
                MinSatelliteCount = Convert.ToInt32(items[0]);
            }

            if (items.Length > 1)
            {
                MinMovementSpeedKmh = Infrastructure.ConvertHelper.ParseToDouble(items[1]);
            }

            if (items.Length > 2)
            {
                MaxMovementSpeedKmh = Infrastructure.ConvertHelper.ParseToDouble(items[2]);
            }

            if (items.Length > 3)
            {
                MinMovementMileageKm = Infrastructure.ConvertHelper.ParseToDouble(items[3]);
            }

            if (items.Length > 4)
            {
                MotorSensorAdjustment = Convert.ToBoolean(items[4]);
            }

            if (items.Length > 5)
            {
                // Parsed as a double, so fractional seconds survive here even though Serialize
                // writes rounded whole seconds.
                double seconds = Infrastructure.ConvertHelper.ParseToDouble(items[5]);
                MinParkingDuration = TimeSpan.FromSeconds(seconds);
            }

            if (items.Length > 6)
            {
                double seconds = Infrastructure.ConvertHelper.ParseToDouble(items[6]);
                MinBreakDuration = TimeSpan.FromSeconds(seconds);
            }

            if (items.Length > 7)
            {
                SmoothingVelocityThresholdKmh = Infrastructure.ConvertHelper.ParseToDouble(items[7]);
            }

            if (items.Length > 8)
            {
                SmoothingAccelerationThresholdKmhs = Infrastructure.ConvertHelper.ParseToDouble(items[8]);
            }

            if (items.Length > 9)
            {
                MinTralMileageKm = Infrastructure.ConvertHelper.ParseToDouble(items[9]);
            }

            // Index 10 is deliberately not read, matching the constant slot written by Serialize.
            if (items.Length > 11)
            {
                MileageUseAltitude = Convert.ToBoolean(items[11]);
            }

            // The empty-string check keeps a blank accuracy field as null instead of letting
            // Convert.ToInt32 throw.
            if (items.Length > 12 && !string.IsNullOrEmpty(items[12]))
            {
                LocationAccuracyPlacesCount = Convert.ToInt32(items[12]);
            }

            if (items.Length > 13 && !string.IsNullOrEmpty(items[13]))
            {
                AltitudeMAccuracyPlacesCount = Convert.ToInt32(items[13]);
            }

            if (items.Length > 14 && !string.IsNullOrEmpty(items[14]))
            {
                SpeedKmhAccuracyPlacesCount = Convert.ToInt32(items[14]);
            }

            if (items.Length > 15 && !string.IsNullOrEmpty(items[15]))
            {
                MileageKmAccuracyPlacesCount = Convert.ToInt32(items[15]);
            }

            if (items.Length > 16 && !string.IsNullOrEmpty(items[16]))
            {
                FuelEstimationVolumeLAccuracyPlacesCount = Convert.ToInt32(items[16]);
            }
        }
    }
}
