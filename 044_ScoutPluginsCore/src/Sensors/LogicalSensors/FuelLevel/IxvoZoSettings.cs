/*
 * Data-contract settings holding the thresholds and switches for fuel event detection. The
 * constructor applies SetDefaults, so a new instance starts fully configured. Every member uses
 * EmitDefaultValue = false, so a value equal to its type default (zero TimeSpan, 0, false, null)
 * is left out when written. DataContractSerializer does not run constructors on read, so omitted
 * members come back as type defaults, not as the SetDefaults values.
 */
using System;
using System.Runtime.Serialization;

namespace Scout.Plugins.Core.Sensors.LogicalSensors.FuelLevel
{
    [DataContract]
    public class IxvoZoSettings
    {
        /// <summary>
        /// Without this call every threshold would start at zero and every switch at false.
        /// </summary>
        public IxvoZoSettings()
        {
            SetDefaults();
        }

        #region Public methods

        [DataMember(EmitDefaultValue = false)]
        public TimeSpan MinDurationBetweenEvents { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public TimeSpan CorrectionIntervalDuration { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public double MinDefuelingVolumePercentsOfTankVolume { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public double MinFuelingVolumePercentsOfTankVolume { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public bool IgnoreDefuelingAtMove { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public bool IgnoreFuelingAtMove { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public bool CountFuelInBreaks { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public TimeSpan MinParkingDuration { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public bool UseMinDefuelingVolumeLPerHour { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public double? MinDefuelingVolumeLPerHour { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public bool UseSpecialRulesWhenMotorOff { get; set; }

        /// <summary>
        /// Assigns all eleven properties, so calling it later fully resets an instance.
        /// </summary>
        public void SetDefaults()
        {
            CorrectionIntervalDuration = TimeSpan.FromMinutes(30);
            MinDurationBetweenEvents = TimeSpan.FromMinutes(20);
            MinParkingDuration = TimeSpan.FromSeconds(100);

            MinDefuelingVolumePercentsOfTankVolume = 3;
            MinFuelingVolumePercentsOfTankVolume = 5;

            IgnoreDefuelingAtMove = true;
            IgnoreFuelingAtMove = true;
            CountFuelInBreaks = true;

            // A null limit together with the false switch leaves the hourly defueling limit off by
            // default.
            MinDefuelingVolumeLPerHour = null;
            UseMinDefuelingVolumeLPerHour = false;

            UseSpecialRulesWhenMotorOff = false;
        }

        #endregion

        /// <summary>
        /// Shallow copy. Every member is a value type or nullable value type, so the clone shares
        /// no state with the original.
        /// </summary>
        public IxvoZoSettings Clone()
        {
            return (IxvoZoSettings)MemberwiseClone();
        }
    }
}
