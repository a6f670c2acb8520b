/*
 * Holds the string keys that name notification tags and their properties. Each region pairs one
 * tag key with the property keys grouped under it. The fields are static readonly rather than
 * const, so callers read the strings from this assembly at run time instead of copying them in at
 * build time. For the same reason, they cannot appear in switch case labels or attribute
 * arguments. Several property strings repeat across tags, so a property key is only distinct when
 * paired with its tag.
 */
namespace Scout.Plugins.Core.Notifications.Core
{
    public static class CoreNotificationTags
    {
        #region Unit

        /// <summary>
        /// Unit tag key. The seven fields after it are the property keys grouped under this tag.
        /// </summary>
        public static readonly string UnitTag = "unit";

        public static readonly string UnitTagPropertyName = "name";

        public static readonly string UnitTagPropertyDescription = "description";

        public static readonly string UnitTagPropertyStateNumber = "state_number";

        public static readonly string UnitTagPropertyGarageNumber = "garage_number";

        /// <summary>
        /// This is the only value in the class written in uppercase, so any case-sensitive
        /// comparison has to use it exactly as written.
        /// </summary>
        public static readonly string UnitTagPropertyVin = "VIN";

        /// <summary>
        /// The field names say terminal while the strings say device, so renaming a field leaves
        /// the key unchanged and changing a string leaves the field name stale.
        /// </summary>
        public static readonly string UnitTagPropertyTerminalSerialId = "device_serial";

        public static readonly string UnitTagPropertyTerminalType = "device_type";

        #endregion

        #region Driver

        public static readonly string DriverTag = "driver";

        public static readonly string DriverTagPropertyFullName = "full_name";

        public static readonly string DriverTagPropertyEmail = "email";

        public static readonly string DriverTagPropertyPhoneNumber = "phone";

        #endregion

        #region Geofence

        /// <summary>
        /// Geofence, Address, EventBeginTime, EventMinDuration, SensorType and Distance declare
        /// only a tag key, with no property keys of their own in this class.
        /// </summary>
        public static readonly string GeofenceTag = "geofence";

        #endregion

        #region Address

        public static readonly string AddressTag = "address";

        #endregion

        #region Navigation

        public static readonly string NavigationTag = "navigation";

        /// <summary>
        /// Same string as AccidentTagPropertyTimestamp. The two keys are told apart only by the tag
        /// they sit under.
        /// </summary>
        public static readonly string NavigationTagPropertyTimestamp = "timestamp";

        public static readonly string NavigationTagPropertyLatitude = "latitude";

        public static readonly string NavigationTagPropertyLongitude = "longitude";

        public static readonly string NavigationTagPropertySpeed = "speed";

        public static readonly string NavigationTagPropertySatelliteCount = "sat_count";

        public static readonly string NavigationTagPropertyAngleDirection = "angle_direction";

        public static readonly string NavigationTagPropertyAngleDegree = "angle_degree";

        #endregion

        #region Location

        public static readonly string LocationTag = "location";

        /// <summary>
        /// Each link key has a separate _html counterpart, so the plain and HTML forms are two
        /// distinct keys rather than one key with a format option.
        /// </summary>
        public static readonly string LocationTagPropertyGoogleLink = "google_link";

        public static readonly string LocationTagPropertyGoogleLinkHtml = "google_link_html";

        public static readonly string LocationTagPropertyYandexLink = "yandex_link";

        public static readonly string LocationTagPropertyYandexLinkHtml = "yandex_link_html";

        public static readonly string LocationTagPropertyYandexImageLink = "yandex_image_link";

        public static readonly string LocationTagPropertyYandexImageHtml = "yandex_image_html";

        #endregion

        #region EventBeginTime

        public static readonly string EventBeginTimeTag = "event_begin_time";

        #endregion

        #region EventMinDuration

        public static readonly string EventMinDurationTag = "event_min_duration";

        #endregion

        #region Satellites

        public static readonly string SatellitesTag = "satellites";

        public static readonly string SatellitesTagPropertyMinCount = "min_count";

        #endregion

        #region Overspeed

        public static readonly string OverspeedTag = "overspeed";

        public static readonly string OverspeedTagPropertyProfile = "profile";

        /// <summary>
        /// Equal to the string of GeofenceTag, but here it is a property key under the overspeed
        /// tag, not a tag of its own.
        /// </summary>
        public static readonly string OverspeedTagPropertyGeofence = "geofence";

        public static readonly string OverspeedTagPropertyAllowedSpeed = "allowed_speed";

        public static readonly string OverspeedTagPropertyCriticalSpeed = "critical_speed";

        /// <summary>
        /// Holds the same value as ShortOverspeedTagPropertyMaxSpeed even though the field names
        /// differ.
        /// </summary>
        public static readonly string OverspeedTagPropertyDefianceMaxSpeed = "max_speed";

        #endregion

        #region Accident

        public static readonly string AccidentTag = "accident";

        public static readonly string AccidentTagPropertyNumber = "number";

        public static readonly string AccidentTagPropertyTimestamp = "timestamp";

        public static readonly string AccidentTagPropertyMaxShockDirection = "max_shock_direction";

        public static readonly string AccidentTagPropertyMaxShockAcceleration = "max_shock_acceleration";

        #endregion

        #region UniversalSensor

        /// <summary>
        /// The tag string is "unisensor", which is not spelled the same as the field name, so text
        /// matching this tag must use the value shown.
        /// </summary>
        public static readonly string UniversalSensorTag = "unisensor";

        public static readonly string UniversalSensorTagPropertyName = "name";

        public static readonly string UniversalSensorTagPropertyState = "state";

        public static readonly string UniversalSensorTagPropertyAnalogValue = "analog_value";

        public static readonly string UniversalSensorTagPropertyAnalogRange = "analog_range";

        #endregion

        #region LogicRule

        public static readonly string LogicRuleTag = "logicrule";

        /// <summary>
        /// Unlike the other property fields, this name leaves out the word Tag. Its value "name" is
        /// the same string as the unit and universal sensor name keys.
        /// </summary>
        public static readonly string LogicRulePropertyName = "name";

        #endregion

        #region FuelingDefueling

        public static readonly string FuelingDefuelingTag = "fueling_defueling";

        /// <summary>
        /// The key string is "type" although the field is named for the event, so searching for
        /// either one will not find the other.
        /// </summary>
        public static readonly string FuelingDefuelingTagPropertyEvent = "type";

        public static readonly string FuelingDefuelingTagPropertyMinVolume = "min_volume";

        public static readonly string FuelingDefuelingTagPropertyVolume = "volume";

        public static readonly string FuelingDefuelingTagPropertyVolumeBefore = "volume_before";

        public static readonly string FuelingDefuelingTagPropertyVolumeAfter = "volume_after";

        public static readonly string FuelingDefuelingTagPropertyDuration = "duration";

        public static readonly string FuelingDefuelingTagPropertyTankType = "tank_type";

        public static readonly string FuelingDefuelingTagPropertySensorName = "sensor_name";

        #endregion

        #region Inspection

        public static readonly string InspectionTag = "inspection";

        public static readonly string InspectionTagPropertyMileageBetween = "mileage_between";

        /// <summary>
        /// The string "number" is also used by the Accident and InspectionMh groups.
        /// </summary>
        public static readonly string InspectionTagPropertyNumber = "number";

        public static readonly string InspectionTagPropertyMileageUntilNext = "mileage_until_next";

        public static readonly string InspectionTagPropertyUnitMileage = "unit_mileage";

        #endregion

        #region InspectionMh

        /// <summary>
        /// Follows the same four-key layout as the Inspection group, with mh keys in place of
        /// mileage keys.
        /// </summary>
        public static readonly string InspectionMhTag = "inspection_mh";

        public static readonly string InspectionMhTagPropertyMhBetween = "mh_between";

        public static readonly string InspectionMhTagPropertyNumber = "number";

        public static readonly string InspectionMhTagPropertyMhUntilNext = "mh_until_next";

        public static readonly string InspectionMhTagPropertyUnitMh = "unit_mh";

        #endregion

        #region SensorType

        public static readonly string SensorTypeTag = "sensor_type";

        #endregion

        #region Distance

        public static readonly string DistanceTag = "distance";

        #endregion

        #region HingedEquipment

        public static readonly string HingedEquipmentTag = "hinged_equipment";

        /// <summary>
        /// The key is "equipment_name" rather than the plain "name" shared by the unit, sensor and
        /// logic rule groups.
        /// </summary>
        public static readonly string HingedEquipmentTagPropertyName = "equipment_name";

        public static readonly string HingedEquipmentTagPropertyWorkSpeed = "work_speed";

        #endregion

        #region ShortOverspeed

        public static readonly string ShortOverspeedTag = "short_overspeed";

        /// <summary>
        /// Same strings as the Overspeed geofence and max speed keys. Only the short_overspeed tag
        /// keeps them apart.
        /// </summary>
        public static readonly string ShortOverspeedTagPropertyGeofence = "geofence";

        public static readonly string ShortOverspeedTagPropertyMaxSpeed = "max_speed";

        #endregion
    }
}
