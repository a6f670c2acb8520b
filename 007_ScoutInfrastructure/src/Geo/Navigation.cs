/*
 * Immutable navigation fix in which every reading is optional: location, altitude in metres,
 * angle, satellite count, speed in km/h, a hardware validation flag and the navigation system. As
 * a data contract, it leaves its unset members out when serialized.
 */
using System;
using System.Runtime.Serialization;
namespace Scout.Infrastructure.Geo
{
    [DataContract]
    [KnownType(typeof(NavigationSystemType))]
    public struct Navigation
    {        
        /// <summary>
        /// this() zero-initialises the struct so the auto-properties can be assigned. An omitted
        /// system type becomes NavigationSystemType.Unknown, while every other omitted reading
        /// stays null.
        /// </summary>
        public Navigation(NavigationSystemType? navigationSystemType = null, byte? satellitesCount = null, Location? location = null, 
                          double? altitudeM = null, Int16? angle = null, double? speedKmh = null, bool? hardwareValidation = null)
            : this()
        {
            NavigationSystemType = navigationSystemType ?? NavigationSystemType.Unknown;
            SatellitesCount = satellitesCount;
            Location = location;
            AltitudeM = altitudeM;
            Angle = angle;
            SpeedKmh = speedKmh;
            HardwareValidation = hardwareValidation;
        }

        [DataMember(EmitDefaultValue = false)]
        public Location? Location { get; private set; }

        [DataMember(EmitDefaultValue = false)]
        public double? AltitudeM { get; private set; }

        [DataMember(EmitDefaultValue = false)]
        public Int16? Angle { get; private set; }

        [DataMember(EmitDefaultValue = false)]
        public byte? SatellitesCount { get; private set; }

        [DataMember(EmitDefaultValue = false)]
        public double? SpeedKmh { get; private set; }        
        
        /// <summary>
        /// Unlike the other members, this one is not nullable; a default(Navigation), which skips
        /// the constructor, holds the enum's zero value here.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public NavigationSystemType NavigationSystemType { get; private set; }
        
        [DataMember(EmitDefaultValue = false)]
        public bool? HardwareValidation { get; private set; }
    }
}
