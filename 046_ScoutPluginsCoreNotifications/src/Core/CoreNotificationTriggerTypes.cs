/*
 * Registers sixteen notification trigger types, each identified by a static readonly Guid, with
 * three shared singleton controllers: a description controller receives a title descriptor, a tag
 * controller receives the tag context that lists which tags and properties a notification of that
 * type can use, and a serialization controller receives a condition serializer instance. Register
 * runs the descriptor, tag and serializer steps in that order. Unregister removes serializers
 * first, then tags, then descriptors, using the same Guid keys. The Guid fields are declared after
 * the methods, but the runtime initializes static readonly fields before any of them is read, so
 * declaration order does not matter.
 */
using System;
using Scout.Plugins.Core.Notifications.Core.Triggers.Accidents.Serialization;
using Scout.Plugins.Core.Notifications.Core.Triggers.Alarms.Serialization;
using Scout.Plugins.Core.Notifications.Core.Triggers.Breaks.Serialization;
using Scout.Plugins.Core.Notifications.Core.Triggers.DistancePassed.Serialization;
using Scout.Plugins.Core.Notifications.Core.Triggers.FuelingDefueling.Serialization;
using Scout.Plugins.Core.Notifications.Core.Triggers.Geofences.Serialization;
using Scout.Plugins.Core.Notifications.Core.Triggers.Inspections.Serialization;
using Scout.Plugins.Core.Notifications.Core.Triggers.InspectionsMh.Serialization;
using Scout.Plugins.Core.Notifications.Core.Triggers.LogicRule.Serialization;
using Scout.Plugins.Core.Notifications.Core.Triggers.Parkings.Serialization;
using Scout.Plugins.Core.Notifications.Core.Triggers.Power.Serialization;
using Scout.Plugins.Core.Notifications.Core.Triggers.Satellites.Serialization;
using Scout.Plugins.Core.Notifications.Core.Triggers.Speed.Serialization;
using Scout.Plugins.Core.Notifications.Core.Triggers.UniSensor.Serialization;
using Scout.Plugins.Core.Notifications.Properties;
using Scout.Plugins.Core.Notifications.Tags;
using Scout.Plugins.Core.Notifications.Triggers;
using Scout.Platform.Library.Collections;

namespace Scout.Plugins.Core.Notifications.Core
{
    /// <summary>
    /// Представляет тип событий расширения - Базовый: Оповещения
    /// </summary>
    public static class CoreNotificationTriggerTypes
    {
        /// <summary>
        /// Зарегистрировать типы событий
        /// </summary>
        public static void Register()
        {
            // Descriptors come first, tags second and serializers last. The descriptor and
            // serializer steps each return early when their controller's Instance is null, so a
            // missing controller skips only its own step and the other steps still run.
            RegisterDescriptors();
            // Tag contexts are built from scratch on every call. Calling Register twice creates a
            // second set of descriptor objects and passes them to the controller again with the
            // same Guid keys.
            RegisterTags();
            // Each serializer is registered under the same Guid used for the descriptor and the
            // tag context, so one Guid links all three registrations for a trigger type.
            RegisterSerializers();
        }
        
        /// <summary>
        /// Зарегистрировать дескрипторы типов событий
        /// </summary>
        private static void RegisterDescriptors()
        {
            // The singleton is read once into a local, so every RegisterDescriptor call below goes
            // to the same controller object.
            var descriptionController = NotificationTriggerDescriptionController.Instance;
            // When no description controller exists, none of the sixteen descriptors is
            // registered. Each descriptor below pairs the Guid key with the Guid's ToString text
            // (the default format of 32 lowercase hex digits in five hyphen-separated groups) and
            // a lambda for the title. Because the title is a delegate, the resource property is
            // read each time the title is requested rather than once here.
            if (descriptionController == null)
                return;

            // Тип события

            descriptionController.RegisterDescriptor(GeofenceEnters, new NotificationTriggerDescriptor
                (GeofenceEnters.ToString(), () => Resources.Trigger_GeofenceEnters_Title));

            // Тип события

            descriptionController.RegisterDescriptor(GeofenceExits, new NotificationTriggerDescriptor
                (GeofenceEnters.ToString(), () => Resources.Trigger_GeofenceExits_Title));

            // Тип события

            descriptionController.RegisterDescriptor(SpeedAllowed, new NotificationTriggerDescriptor
                (SpeedAllowed.ToString(), () => Resources.Trigger_SpeedAllowed_Title));

            // Тип события

            descriptionController.RegisterDescriptor(SpeedCritical, new NotificationTriggerDescriptor
                (SpeedAllowed.ToString(), () => Resources.Trigger_SpeedCritical_Title));

            // Тип события

            descriptionController.RegisterDescriptor(Satellites, new NotificationTriggerDescriptor
                (Satellites.ToString(), () => Resources.Trigger_Satellites_Title));

            // Тип события

            descriptionController.RegisterDescriptor(Parkings, new NotificationTriggerDescriptor
                (Parkings.ToString(), () => Resources.Trigger_Parkings_Title));

            // Тип события

            descriptionController.RegisterDescriptor(Alarms, new NotificationTriggerDescriptor
                (Alarms.ToString(), () => Resources.Trigger_Alarms_Title));

            // Тип события

            descriptionController.RegisterDescriptor(Accidents, new NotificationTriggerDescriptor
                (Accidents.ToString(), () => Resources.Trigger_Accidents_Title));

            // Тип события

            descriptionController.RegisterDescriptor(UniversalSensor, new NotificationTriggerDescriptor
                (UniversalSensor.ToString(), () => Resources.Trigger_UniversalSensor_Title));

            // Тип события

            descriptionController.RegisterDescriptor(Breaks, new NotificationTriggerDescriptor
                (Breaks.ToString(), () => Resources.Trigger_Breaks_Title));

            // Тип события

            descriptionController.RegisterDescriptor(Power, new NotificationTriggerDescriptor
                (Power.ToString(), () => Resources.Trigger_Power_Title));

            // Тип события

            descriptionController.RegisterDescriptor(FuelingDefueling, new NotificationTriggerDescriptor
                (FuelingDefueling.ToString(), () => Resources.Trigger_FuelingDefueling_Title));

            // Тип события

            descriptionController.RegisterDescriptor(Inspections, new NotificationTriggerDescriptor
                (Inspections.ToString(), () => Resources.Trigger_Inspections_Title));

            // Тип события

            descriptionController.RegisterDescriptor(InspectionsMh, new NotificationTriggerDescriptor
                (InspectionsMh.ToString(), () => Resources.Trigger_InspectionsMh_Title));

            // Тип события

            descriptionController.RegisterDescriptor(DistancePassed, new NotificationTriggerDescriptor
                (DistancePassed.ToString(), () => Resources.Trigger_DistanePassed_Title));

            // Тип события

            descriptionController.RegisterDescriptor(LogicRule, new NotificationTriggerDescriptor
                (LogicRule.ToString(), () => Resources.Trigger_LogicRule_Title));
        }

        /// <summary>
        /// Зарегистрировать сериализаторы типов событий
        /// </summary>
        private static void RegisterSerializers()
        {
            // As in the descriptor step, the singleton is read once, and every condition
            // serializer below is registered on that one object.
            var serializationController = NotificationTriggerSerializationController.Instance;
            // A null controller skips all sixteen serializer registrations. Each type gets its own
            // serializer class, and a new instance of it is created per Register call, keyed by
            // that type's Guid.
            if (serializationController == null)
                return;

            // Тип события

            serializationController.RegisterConditionSerializer(GeofenceEnters,
                new CoreNotificationTriggerGeofenceEntersSerializer());

            // Тип события

            serializationController.RegisterConditionSerializer(GeofenceExits,
                new CoreNotificationTriggerGeofenceExitsSerializer());

            // Тип события

            serializationController.RegisterConditionSerializer(SpeedAllowed,
                new CoreNotificationTriggerSpeedAllowedSerializer());

            // Тип события

            serializationController.RegisterConditionSerializer(SpeedCritical,
                new CoreNotificationTriggerSpeedCriticalSerializer());


            // Тип события

            serializationController.RegisterConditionSerializer(Satellites,
                new CoreNotificationTriggerSatellitesSerializer());

            // Тип события

            serializationController.RegisterConditionSerializer(Parkings,
                new CoreNotificationTriggerParkingsSerializer());

            // Тип события

            serializationController.RegisterConditionSerializer(Alarms,
                new CoreNotificationTriggerAlarmsSerializer());

            // Тип события

            serializationController.RegisterConditionSerializer(Accidents,
                new CoreNotificationTriggerAccidentsSerializer());

            // Тип события

            serializationController.RegisterConditionSerializer(UniversalSensor,
                new CoreNotificationTriggerUniSensorSerializer());

            // Тип события

            serializationController.RegisterConditionSerializer(Breaks,
                new CoreNotificationTriggerBreaksSerializer());

            // Тип события

            serializationController.RegisterConditionSerializer(Power,
                new CoreNotificationTriggerPowerSerializer());

            // Тип события

            serializationController.RegisterConditionSerializer(FuelingDefueling,
                new CoreNotificationTriggerFuelingDefuelingSerializer());

            // Тип события

            serializationController.RegisterConditionSerializer(Inspections,
                new CoreNotificationTriggerInspectionsSerializer());

            // Тип события

            serializationController.RegisterConditionSerializer(InspectionsMh,
                new CoreNotificationTriggerInspectionsMhSerializer());

            // Тип события

            serializationController.RegisterConditionSerializer(DistancePassed,
                new CoreNotificationTriggerDistancePassedSerializer());

            // Тип события

            serializationController.RegisterConditionSerializer(LogicRule,
                new CoreNotificationTriggerLogicRuleSerializer());
        }

        /// <summary>
        /// Зарегистрировать теги типов событий
        /// </summary>
        private static void RegisterTags()
        {
            // The tag controller is read once. Every descriptor and context below is an in-memory
            // object that is only handed to this controller at the end of the method.
            var tagController = NotificationTagDescriptionController.Instance;

            // A tag descriptor takes the tag key from CoreNotificationTags, a title delegate, a
            // null third argument and a read-only list of property descriptors. Each property
            // descriptor has the same key, delegate and null shape. The unit tag has seven
            // properties, and its list order is the order written here.
            var tagUnit = new NotificationTagDescriptor(CoreNotificationTags.UnitTag,
                () => Resources.CommonTag_Unit_Title, null, new ReadOnlyList<NotificationTagPropertyDescriptor>(new[]
                {
                    new NotificationTagPropertyDescriptor(CoreNotificationTags.UnitTagPropertyName,
                        () => Resources.CommonTag_Unit_Property_Name, null),
                    new NotificationTagPropertyDescriptor(CoreNotificationTags.UnitTagPropertyStateNumber,
                        () => Resources.CommonTag_Unit_Property_StateNumber, null),
                    new NotificationTagPropertyDescriptor(CoreNotificationTags.UnitTagPropertyGarageNumber,
                        () => Resources.CommonTag_Unit_Property_GarageNumber, null),
                    new NotificationTagPropertyDescriptor(CoreNotificationTags.UnitTagPropertyVin,
                        () => Resources.CommonTag_Unit_Property_Vin, null),
                    new NotificationTagPropertyDescriptor(CoreNotificationTags.UnitTagPropertyDescription,
                        () => Resources.CommonTag_Unit_Property_Description, null),
                    new NotificationTagPropertyDescriptor(CoreNotificationTags.UnitTagPropertyTerminalSerialId,
                        () => Resources.CommonTag_Unit_Property_TerminalSerialId, null),
                    new NotificationTagPropertyDescriptor(CoreNotificationTags.UnitTagPropertyTerminalType,
                        () => Resources.CommonTag_Unit_Property_TerminalType, null)
                }));

            // The driver tag has three properties: full name, email and phone number. It appears
            // in every context below.
            var tagDriver = new NotificationTagDescriptor(CoreNotificationTags.DriverTag,
                () => Resources.CommonTag_Driver_Title, null, new ReadOnlyList<NotificationTagPropertyDescriptor>(new[]
                {
                    new NotificationTagPropertyDescriptor(CoreNotificationTags.DriverTagPropertyFullName,
                        () => Resources.CommonTag_Driver_Property_FullName, null),
                    new NotificationTagPropertyDescriptor(CoreNotificationTags.DriverTagPropertyEmail,
                        () => Resources.CommonTag_Driver_Property_Email, null),
                    new NotificationTagPropertyDescriptor(CoreNotificationTags.DriverTagPropertyPhoneNumber,
                        () => Resources.CommonTag_Driver_Property_PhoneNumber, null)
                }));

            // This is a single-value tag. Its only property reuses the tag key and the tag title
            // as its own key and title. The min duration, geofence, address, distance and sensor
            // type tags below follow the same pattern.
            var tagBeginTime = new NotificationTagDescriptor(CoreNotificationTags.EventBeginTimeTag,
                () => Resources.CommonTag_EventBeginTime_Title, null, new ReadOnlyList<NotificationTagPropertyDescriptor>(new[]
                {
                    new NotificationTagPropertyDescriptor(CoreNotificationTags.EventBeginTimeTag,
                        () => Resources.CommonTag_EventBeginTime_Title, null)
                }));

            // The min duration tag is added on top of the common set in the parkings, power,
            // satellites, speed, universal sensor, logic rule and break contexts.
            var tagMinDuration = new NotificationTagDescriptor(CoreNotificationTags.EventMinDurationTag,
                () => Resources.CommonTag_EventMinDuration_Title, null, new ReadOnlyList<NotificationTagPropertyDescriptor>(new[]
                {
                    new NotificationTagPropertyDescriptor(CoreNotificationTags.EventMinDurationTag,
                        () => Resources.CommonTag_EventMinDuration_Title, null)
                }));

            // The geofence tag is left out of the distance, inspections, inspections Mh, speed and
            // break contexts.
            var tagGeofence = new NotificationTagDescriptor(CoreNotificationTags.GeofenceTag,
                () => Resources.CommonTag_Geofence_Title, null, new ReadOnlyList<NotificationTagPropertyDescriptor>(new[]
                {
                    new NotificationTagPropertyDescriptor(CoreNotificationTags.GeofenceTag,
                        () => Resources.CommonTag_Geofence_Title, null)
                }));

            // The address tag is part of every context below.
            var tagAddress = new NotificationTagDescriptor(CoreNotificationTags.AddressTag,
                () => Resources.CommonTag_Address_Title, null, new ReadOnlyList<NotificationTagPropertyDescriptor>(new[]
                {
                    new NotificationTagPropertyDescriptor(CoreNotificationTags.AddressTag,
                        () => Resources.CommonTag_Address_Title, null)
                }));

            // The distance tag is used only by the distance context, which is registered for
            // DistancePassed.
            var tagDistance = new NotificationTagDescriptor(CoreNotificationTags.DistanceTag,
                () => Resources.CommonTag_Distance_Title, null, new ReadOnlyList<NotificationTagPropertyDescriptor>(new[]
                {
                    new NotificationTagPropertyDescriptor(CoreNotificationTags.DistanceTag,
                        () => Resources.CommonTag_Distance_Title, null)
                }));

            // The navigation tag has seven properties covering the position fix: timestamp,
            // latitude, longitude, speed, satellite count and two direction angle forms. It is in
            // every context except fuelingContext.
            var tagNavigation = new NotificationTagDescriptor(CoreNotificationTags.NavigationTag,
                () => Resources.CommonTag_Navigation_Title, null, new ReadOnlyList<NotificationTagPropertyDescriptor>(new[]
                {
                    new NotificationTagPropertyDescriptor(CoreNotificationTags.NavigationTagPropertyTimestamp,
                        () => Resources.CommonTag_Navigation_Property_Timestamp, null),
                    new NotificationTagPropertyDescriptor(CoreNotificationTags.NavigationTagPropertyLatitude,
                        () => Resources.CommonTag_Navigation_Property_Latitude, null),
                    new NotificationTagPropertyDescriptor(CoreNotificationTags.NavigationTagPropertyLongitude,
                        () => Resources.CommonTag_Navigation_Property_Longitude, null),
                    new NotificationTagPropertyDescriptor(CoreNotificationTags.NavigationTagPropertySpeed,
                        () => Resources.CommonTag_Navigation_Property_Speed, null),
                    new NotificationTagPropertyDescriptor(CoreNotificationTags.NavigationTagPropertySatelliteCount,
                        () => Resources.CommonTag_Navigation_Property_SatelliteCount, null),
                    new NotificationTagPropertyDescriptor(CoreNotificationTags.NavigationTagPropertyAngleDirection,
                        () => Resources.CommonTag_Navigation_Property_AngleDirection, null),
                    new NotificationTagPropertyDescriptor(CoreNotificationTags.NavigationTagPropertyAngleDegree,
                        () => Resources.CommonTag_Navigation_Property_AngleDegree, null)
                }));

            // The location tag has six properties: map links as plain text and as HTML (two for
            // Google, two for Yandex) plus a Yandex image link and image HTML. It appears in every
            // context below.
            var tagLocation = new NotificationTagDescriptor(CoreNotificationTags.LocationTag,
                () => Resources.CommonTag_Location_Title, null, new ReadOnlyList<NotificationTagPropertyDescriptor>(new[]
                {
                    new NotificationTagPropertyDescriptor(CoreNotificationTags.LocationTagPropertyGoogleLink,
                        () => Resources.CommonTag_Location_Property_Google_Link, null),
                    new NotificationTagPropertyDescriptor(CoreNotificationTags.LocationTagPropertyGoogleLinkHtml,
                        () => Resources.CommonTag_Location_Property_Google_LinkHtml, null),
                    new NotificationTagPropertyDescriptor(CoreNotificationTags.LocationTagPropertyYandexLink,
                        () => Resources.CommonTag_Location_Property_Yandex_Link, null),
                    new NotificationTagPropertyDescriptor(CoreNotificationTags.LocationTagPropertyYandexLinkHtml,
                        () => Resources.CommonTag_Location_Property_Yandex_LinkHtml, null),
                    new NotificationTagPropertyDescriptor(CoreNotificationTags.LocationTagPropertyYandexImageLink,
                        () => Resources.CommonTag_Location_Property_Yandex_ImageLink, null),
                    new NotificationTagPropertyDescriptor(CoreNotificationTags.LocationTagPropertyYandexImageHtml,
                        () => Resources.CommonTag_Location_Property_Yandex_ImageHtml, null)
                }));

            // The satellites tag has one property, keyed SatellitesTagPropertyMinCount, whose
            // title is the CommonTag_Satellites_Property_AllowedCount resource. It is used only by
            // satellitesContext.
            var tagSatellites = new NotificationTagDescriptor(CoreNotificationTags.SatellitesTag,
                () => Resources.CommonTag_Satellites_Title, null, new ReadOnlyList<NotificationTagPropertyDescriptor>(new[]
                {
                    new NotificationTagPropertyDescriptor(CoreNotificationTags.SatellitesTagPropertyMinCount,
                        () => Resources.CommonTag_Satellites_Property_AllowedCount, null)
                }));

            // The overspeed tag has five properties: profile, geofence, allowed speed, critical
            // speed and DefianceMaxSpeed. It is used only by speedContext, which both speed
            // trigger types share.
            var tagOverspeed = new NotificationTagDescriptor(CoreNotificationTags.OverspeedTag,
                () => Resources.CommonTag_Overspeed_Title, null, new ReadOnlyList<NotificationTagPropertyDescriptor>(new[]
                {
                    new NotificationTagPropertyDescriptor(CoreNotificationTags.OverspeedTagPropertyProfile,
                        () => Resources.CommonTag_Overspeed_Property_Profile, null),
                    new NotificationTagPropertyDescriptor(CoreNotificationTags.OverspeedTagPropertyGeofence,
                        () => Resources.CommonTag_Overspeed_Property_Geofence, null),
                    new NotificationTagPropertyDescriptor(CoreNotificationTags.OverspeedTagPropertyAllowedSpeed,
                        () => Resources.CommonTag_Overspeed_Property_AllowedSpeed, null),
                    new NotificationTagPropertyDescriptor(CoreNotificationTags.OverspeedTagPropertyCriticalSpeed,
                        () => Resources.CommonTag_Overspeed_Property_CriticalSpeed, null),
                    new NotificationTagPropertyDescriptor(CoreNotificationTags.OverspeedTagPropertyDefianceMaxSpeed,
                        () => Resources.CommonTag_Overspeed_Property_DefianceMaxSpeed, null)
                }));

            // The accident tag has four properties: number, timestamp, maximum shock direction and
            // maximum shock acceleration. It is used only by accidentContext.
            var tagAccident = new NotificationTagDescriptor(CoreNotificationTags.AccidentTag,
                () => Resources.CommonTag_Accident_Title, null, new ReadOnlyList<NotificationTagPropertyDescriptor>(new[]
                {
                    new NotificationTagPropertyDescriptor(CoreNotificationTags.AccidentTagPropertyNumber,
                        () => Resources.CommonTag_Accident_Property_Number, null),
                    new NotificationTagPropertyDescriptor(CoreNotificationTags.AccidentTagPropertyTimestamp,
                        () => Resources.CommonTag_Accident_Property_Timestamp, null),
                    new NotificationTagPropertyDescriptor(CoreNotificationTags.AccidentTagPropertyMaxShockDirection,
                        () => Resources.CommonTag_Accident_Property_MaxShockDirection, null),
                    new NotificationTagPropertyDescriptor(CoreNotificationTags.AccidentTagPropertyMaxShockAcceleration,
                        () => Resources.CommonTag_Accident_Property_MaxShockAcceleration, null)
                }));

            // The universal sensor tag has four properties: name, state, analog value and analog
            // range. It is used only by universalSensorContext.
            var tagUniversalSensor = new NotificationTagDescriptor(CoreNotificationTags.UniversalSensorTag,
                () => Resources.CommonTag_UniversalSensor_Title, null, new ReadOnlyList<NotificationTagPropertyDescriptor>(new[]
                {
                    new NotificationTagPropertyDescriptor(CoreNotificationTags.UniversalSensorTagPropertyName,
                        () => Resources.CommonTag_UniversalSensor_Property_Name, null),
                    new NotificationTagPropertyDescriptor(CoreNotificationTags.UniversalSensorTagPropertyState,
                        () => Resources.CommonTag_UniversalSensor_Property_State, null),
                    new NotificationTagPropertyDescriptor(CoreNotificationTags.UniversalSensorTagPropertyAnalogValue,
                        () => Resources.CommonTag_UniversalSensor_Property_AnalogValue, null),
                    new NotificationTagPropertyDescriptor(CoreNotificationTags.UniversalSensorTagPropertyAnalogRange,
                        () => Resources.CommonTag_UniversalSensor_Property_AnalogRange, null)
                }));

            // The fueling/defueling tag has the most properties, eight in all: event, minimum
            // volume, volume, volume before and after, duration, tank type and sensor name. The
            // trailing comma after the last element is legal in a C# array initializer.
            var tagFuelingDefueling = new NotificationTagDescriptor(CoreNotificationTags.FuelingDefuelingTag,
                () => Resources.CommonTag_FuelingDefueling_Title, null, new ReadOnlyList<NotificationTagPropertyDescriptor>(new[]
                {
                    new NotificationTagPropertyDescriptor(CoreNotificationTags.FuelingDefuelingTagPropertyEvent,
                        () => Resources.CommonTag_FuelingDefueling_Property_Event, null),
                    new NotificationTagPropertyDescriptor(CoreNotificationTags.FuelingDefuelingTagPropertyMinVolume,
                        () => Resources.CommonTag_FuelingDefueling_Property_MinVolume, null),
                    new NotificationTagPropertyDescriptor(CoreNotificationTags.FuelingDefuelingTagPropertyVolume,
                        () => Resources.CommonTag_FuelingDefueling_Property_Volume, null),
                    new NotificationTagPropertyDescriptor(CoreNotificationTags.FuelingDefuelingTagPropertyVolumeBefore,
                        () => Resources.CommonTag_FuelingDefueling_Property_VolumeBefore, null),
                    new NotificationTagPropertyDescriptor(CoreNotificationTags.FuelingDefuelingTagPropertyVolumeAfter,
                        () => Resources.CommonTag_FuelingDefueling_Property_VolumeAfter, null),
                    new NotificationTagPropertyDescriptor(CoreNotificationTags.FuelingDefuelingTagPropertyDuration,
                        () => Resources.CommonTag_FuelingDefueling_Property_Duration, null),
                    new NotificationTagPropertyDescriptor(CoreNotificationTags.FuelingDefuelingTagPropertyTankType,
                        () => Resources.CommonTag_FuelingDefueling_Property_TankType, null),
                    new NotificationTagPropertyDescriptor(CoreNotificationTags.FuelingDefuelingTagPropertySensorName,
                        () => Resources.CommonTag_FuelingDefueling_Property_SensorName, null),
                }));

            // The inspection tag draws its titles from Tag_Inspection_* resources rather than the
            // CommonTag_* resources used by most other tags. It has four mileage-related
            // properties and is used only by inspectionsContext.
            var tagInspection = new NotificationTagDescriptor(CoreNotificationTags.InspectionTag,
                () => Resources.Tag_Inspection_Title, null, new ReadOnlyList<NotificationTagPropertyDescriptor>(new[]
                {
                    new NotificationTagPropertyDescriptor(CoreNotificationTags.InspectionTagPropertyMileageBetween,
                        () => Resources.Tag_Inspection_Property_MileageBetween, null),
                    new NotificationTagPropertyDescriptor(CoreNotificationTags.InspectionTagPropertyNumber,
                        () => Resources.Tag_Inspection_Property_Number, null),
                    new NotificationTagPropertyDescriptor(CoreNotificationTags.InspectionTagPropertyMileageUntilNext,
                        () => Resources.Tag_Inspection_Property_MileageUntilNext, null),
                    new NotificationTagPropertyDescriptor(CoreNotificationTags.InspectionTagPropertyUnitMileage,
                        () => Resources.Tag_Inspection_Property_UnitMileage, null)
                }));

            // This is the engine-hours counterpart of the inspection tag, with four properties and
            // Tag_InspectionMh_* titles. It is used only by inspectionsMhContext.
            var tagInspectionMh = new NotificationTagDescriptor(CoreNotificationTags.InspectionMhTag,
                () => Resources.Tag_InspectionMh_Title, null, new ReadOnlyList<NotificationTagPropertyDescriptor>(new[]
                {
                    new NotificationTagPropertyDescriptor(CoreNotificationTags.InspectionMhTagPropertyMhBetween,
                        () => Resources.Tag_InspectionMh_Property_MhBetween, null),
                    new NotificationTagPropertyDescriptor(CoreNotificationTags.InspectionMhTagPropertyNumber,
                        () => Resources.Tag_InspectionMh_Property_Number, null),
                    new NotificationTagPropertyDescriptor(CoreNotificationTags.InspectionMhTagPropertyMhUntilNext,
                        () => Resources.Tag_InspectionMh_Property_MhUntilNext, null),
                    new NotificationTagPropertyDescriptor(CoreNotificationTags.InspectionMhTagPropertyUnitMh,
                        () => Resources.Tag_InspectionMh_Property_UnitMh, null)
                }));

            // The sensor type tag is a single-value tag built like the begin time tag. It is used
            // only by inspectionsContext.
            var tagSensorType = new NotificationTagDescriptor(CoreNotificationTags.SensorTypeTag,
                () => Resources.CommonTag_SensorType_Title, null, new ReadOnlyList<NotificationTagPropertyDescriptor>(new[]
                {
                    new NotificationTagPropertyDescriptor(CoreNotificationTags.SensorTypeTag,
                        () => Resources.CommonTag_SensorType_Title, null)
                }));

            // The logic rule tag has one property, the rule name. It is used only by
            // logicRuleContext.
            var tagLogicRule = new NotificationTagDescriptor(CoreNotificationTags.LogicRuleTag,
                () => Resources.CommonTag_LogicRule_Title, null, new ReadOnlyList<NotificationTagPropertyDescriptor>(new[]
                {
                    new NotificationTagPropertyDescriptor(CoreNotificationTags.LogicRulePropertyName,
                        () => Resources.CommonTag_LogicRule_Property_Name, null)
                }));

            // Each context wraps a read-only list of tag descriptors. The same descriptor objects
            // are shared by several contexts rather than copied. This context has seven tags
            // (unit, driver, begin time, navigation, location, geofence and address) and is
            // registered for both geofence types.
            var generalContext = new NotificationTagContext(new ReadOnlyList<NotificationTagDescriptor>(new[]
            {
                tagUnit, tagDriver, tagBeginTime, tagNavigation, tagLocation,
                tagGeofence, tagAddress
            }));

            // This context is the general set with the begin time tag replaced by the accident
            // tag, so it still has seven entries.
            var accidentContext = new NotificationTagContext(new ReadOnlyList<NotificationTagDescriptor>(new[]
            {
                tagUnit, tagDriver, tagAccident, tagNavigation, tagLocation,
                tagGeofence, tagAddress
            }));

            // This context drops the geofence tag from the general set and appends the distance
            // tag, for seven entries.
            var distanceContext = new NotificationTagContext(new ReadOnlyList<NotificationTagDescriptor>(new[]
            {
                tagUnit, tagDriver, tagBeginTime, tagNavigation, tagLocation,
                tagAddress, tagDistance
            }));

            // The fueling context has seven tags in a different order from the others and has no
            // navigation tag. The fueling/defueling tag sits third, after unit and begin time.
            var fuelingContext = new NotificationTagContext(new ReadOnlyList<NotificationTagDescriptor>(new[]
            {
                tagUnit, tagBeginTime, tagFuelingDefueling, tagAddress, tagLocation,
                tagDriver, tagGeofence
            }));

            // The inspections context has no begin time or geofence tag. It adds the inspection
            // and sensor type tags, for seven entries.
            var inspectionsContext = new NotificationTagContext(new ReadOnlyList<NotificationTagDescriptor>(new[]
            {
                tagUnit, tagDriver, tagInspection, tagNavigation, tagLocation,
                tagAddress, tagSensorType
            }));

            // The inspections Mh context is like inspectionsContext with the Mh inspection tag and
            // without sensor type, so it has six entries.
            var inspectionsMhContext = new NotificationTagContext(new ReadOnlyList<NotificationTagDescriptor>(new[]
            {
                tagUnit, tagDriver, tagInspectionMh, tagNavigation, tagLocation,
                tagAddress
            }));

            // The parkings context is the general set of seven plus min duration, for eight
            // entries.
            var parkingsContext = new NotificationTagContext(new ReadOnlyList<NotificationTagDescriptor>(new[]
            {
                tagUnit, tagDriver, tagBeginTime, tagNavigation, tagLocation,
                tagGeofence, tagAddress, tagMinDuration
            }));

            // This context has the same eight tags in the same order as parkingsContext, but it is
            // a separate object, so either list can change without affecting the other trigger
            // type.
            var powerContext = new NotificationTagContext(new ReadOnlyList<NotificationTagDescriptor>(new[]
            {
                tagUnit, tagDriver, tagBeginTime, tagNavigation, tagLocation,
                tagGeofence, tagAddress, tagMinDuration
            }));

            // The satellites context puts the satellites tag third, ahead of the general set and
            // min duration, for nine entries.
            var satellitesContext = new NotificationTagContext(new ReadOnlyList<NotificationTagDescriptor>(new[]
            {
                tagUnit, tagDriver, tagSatellites, tagBeginTime, tagNavigation, tagLocation,
                tagGeofence, tagAddress, tagMinDuration
            }));

            // The speed context adds overspeed and min duration to the general set but leaves out
            // the geofence tag, for eight entries.
            var speedContext = new NotificationTagContext(new ReadOnlyList<NotificationTagDescriptor>(new[]
            {
                tagUnit, tagDriver, tagOverspeed, tagBeginTime, tagNavigation, tagLocation,
                tagAddress, tagMinDuration
            }));

            // The universal sensor context follows the satellites layout with the universal sensor
            // tag third, for nine entries.
            var universalSensorContext = new NotificationTagContext(new ReadOnlyList<NotificationTagDescriptor>(new[]
            {
                tagUnit, tagDriver, tagUniversalSensor, tagBeginTime, tagNavigation, tagLocation,
                tagGeofence, tagAddress, tagMinDuration
            }));

            // The logic rule context has the same nine-entry layout, with the logic rule tag in
            // third place.
            var logicRuleContext = new NotificationTagContext(new ReadOnlyList<NotificationTagDescriptor>(new[]
            {
                tagUnit, tagDriver, tagLogicRule, tagBeginTime, tagNavigation, tagLocation,
                tagGeofence, tagAddress, tagMinDuration
            }));

            // The break context has no geofence tag and adds min duration, for seven entries.
            var breakContext = new NotificationTagContext(new ReadOnlyList<NotificationTagDescriptor>(new[]
            {
                tagUnit, tagDriver, tagBeginTime, tagNavigation, tagLocation,
                tagAddress, tagMinDuration
            }));

            // The alarm context lists the same seven tags as generalContext in the same order, but
            // as its own object.
            var alarmContext = new NotificationTagContext(new ReadOnlyList<NotificationTagDescriptor>(new[]
            {
                tagUnit, tagDriver, tagBeginTime, tagNavigation, tagLocation,
                tagGeofence, tagAddress
            }));

            // Both geofence types are registered with the same generalContext object.
            tagController.RegisterDescriptors(GeofenceEnters, generalContext);
            // Because the context object is shared, GeofenceExits gets exactly the same tag list
            // as GeofenceEnters.
            tagController.RegisterDescriptors(GeofenceExits, generalContext);

            // Both speed types are registered with the one speedContext object.
            tagController.RegisterDescriptors(SpeedAllowed, speedContext);
            tagController.RegisterDescriptors(SpeedCritical, speedContext);

            // From here each remaining type gets its own context. All sixteen types registered in
            // the other two steps also get a context here.
            tagController.RegisterDescriptors(Satellites, satellitesContext);
            tagController.RegisterDescriptors(Parkings, parkingsContext);
            // Alarms uses alarmContext rather than generalContext, even though the two contain the
            // same tags.
            tagController.RegisterDescriptors(Alarms, alarmContext);
            tagController.RegisterDescriptors(Accidents, accidentContext);
            tagController.RegisterDescriptors(UniversalSensor, universalSensorContext);
            tagController.RegisterDescriptors(Breaks, breakContext);
            // Power uses powerContext, which has the same contents as parkingsContext.
            tagController.RegisterDescriptors(Power, powerContext);
            tagController.RegisterDescriptors(FuelingDefueling, fuelingContext);

            tagController.RegisterDescriptors(Inspections, inspectionsContext);
            tagController.RegisterDescriptors(InspectionsMh, inspectionsMhContext);

            // DistancePassed is the only type whose context contains the distance tag.
            tagController.RegisterDescriptors(DistancePassed, distanceContext);

            // LogicRule is the last of the sixteen. A new trigger type needs an entry in this
            // method, in the descriptor and serializer steps, and in all three unregister methods,
            // so that Unregister removes everything Register added.
            tagController.RegisterDescriptors(LogicRule, logicRuleContext);
        }

        /// <summary>
        /// Отменить регистрацию типов событий
        /// </summary>
        public static void Unregister()
        {
            // Serializers are removed first and descriptors last, the reverse of the order in
            // which Register adds them at its ends. Tags are handled in the middle both times.
            // Each step removes by the same Guid keys used in Register.
            UnregisterSerializers();
            // The tags step sits between the other two in both Register and Unregister.
            UnregisterTags();
            // Descriptors are removed last, after the serializers and tag contexts for the same
            // Guids have been unregistered.
            UnregisterDescriptors();
        }

        /// <summary>
        /// Отменить регистрацию дескрипторов типов событий
        /// </summary>
        private static void UnregisterDescriptors()
        {
            // The controller is read again here rather than kept from Register, so whichever
            // instance is current at unregister time is the one used.
            var descriptionController = NotificationTriggerDescriptionController.Instance;
            // A null controller skips all sixteen descriptor removals.
            if (descriptionController == null)
                return;

            // Removal uses only the Guid key, so the descriptor objects created in Register are
            // not needed here.
            descriptionController.UnregisterDescriptor(GeofenceEnters);
            descriptionController.UnregisterDescriptor(GeofenceExits);
            descriptionController.UnregisterDescriptor(SpeedAllowed);
            descriptionController.UnregisterDescriptor(SpeedCritical);
            descriptionController.UnregisterDescriptor(Satellites);
            descriptionController.UnregisterDescriptor(Parkings);
            descriptionController.UnregisterDescriptor(Alarms);
            descriptionController.UnregisterDescriptor(Accidents);
            descriptionController.UnregisterDescriptor(UniversalSensor);
            descriptionController.UnregisterDescriptor(Breaks);
            descriptionController.UnregisterDescriptor(Power);
            descriptionController.UnregisterDescriptor(FuelingDefueling);
            descriptionController.UnregisterDescriptor(Inspections);
            descriptionController.UnregisterDescriptor(InspectionsMh);
            descriptionController.UnregisterDescriptor(DistancePassed);
            descriptionController.UnregisterDescriptor(LogicRule);
        }

        /// <summary>
        /// Отменить регистрацию сериализаторов типов событий
        /// </summary>
        private static void UnregisterSerializers()
        {
            // The serialization controller singleton is read fresh for this step as well.
            var serializationController = NotificationTriggerSerializationController.Instance;
            // A null controller skips every serializer removal, just as it skips every
            // registration in RegisterSerializers.
            if (serializationController == null)
                return;

            // The sixteen removals follow the same order as RegisterSerializers, one per Guid that
            // received a serializer there.
            serializationController.UnregisterConditionSerializer(GeofenceEnters);
            serializationController.UnregisterConditionSerializer(GeofenceExits);
            serializationController.UnregisterConditionSerializer(SpeedAllowed);
            serializationController.UnregisterConditionSerializer(SpeedCritical);
            serializationController.UnregisterConditionSerializer(Satellites);
            serializationController.UnregisterConditionSerializer(Parkings);
            serializationController.UnregisterConditionSerializer(Alarms);
            serializationController.UnregisterConditionSerializer(Accidents);
            serializationController.UnregisterConditionSerializer(UniversalSensor);
            serializationController.UnregisterConditionSerializer(Breaks);
            serializationController.UnregisterConditionSerializer(Power);
            serializationController.UnregisterConditionSerializer(FuelingDefueling);
            serializationController.UnregisterConditionSerializer(Inspections);
            serializationController.UnregisterConditionSerializer(InspectionsMh);
            serializationController.UnregisterConditionSerializer(DistancePassed);
            serializationController.UnregisterConditionSerializer(LogicRule);
        }

        /// <summary>
        /// Отменить регистрацию тегов типов событий
        /// </summary>
        private static void UnregisterTags()
        {
            // The tag controller is read once and used for all sixteen removals below.
            var tagController = NotificationTagDescriptionController.Instance;

            // Each call removes the context registered for that Guid. Shared contexts such as
            // generalContext and speedContext are removed once per type that used them.
            tagController.UnregisterDescriptors(GeofenceEnters);
            tagController.UnregisterDescriptors(GeofenceExits);
            tagController.UnregisterDescriptors(SpeedAllowed);
            tagController.UnregisterDescriptors(SpeedCritical);
            tagController.UnregisterDescriptors(Satellites);
            tagController.UnregisterDescriptors(Parkings);
            tagController.UnregisterDescriptors(Alarms);
            tagController.UnregisterDescriptors(Accidents);
            tagController.UnregisterDescriptors(UniversalSensor);
            tagController.UnregisterDescriptors(Breaks);
            tagController.UnregisterDescriptors(Power);
            tagController.UnregisterDescriptors(FuelingDefueling);
            tagController.UnregisterDescriptors(Inspections);
            tagController.UnregisterDescriptors(InspectionsMh);
            tagController.UnregisterDescriptors(DistancePassed);
            tagController.UnregisterDescriptors(LogicRule);
        }

        /// <summary>
        /// Событие - Въезд в геозону
        /// </summary>
        public static readonly Guid GeofenceEnters = new Guid("86153ADD-7922-4F99-96C8-28C64F83564F");

        /// <summary>
        /// Событие - Выезд из геозоны
        /// </summary>
        public static readonly Guid GeofenceExits = new Guid("8A975AB6-FB16-4310-98A4-4059C82711ED");

        /// <summary>
        /// Событие - Разрешенная скорость
        /// </summary>
        public static readonly Guid SpeedAllowed = new Guid("F960F5B6-C15D-40B8-A061-B03CE5D5D0EE");

        /// <summary>
        /// Событие - Критическая скорость
        /// </summary>
        public static readonly Guid SpeedCritical = new Guid("85C77E20-AE2C-4E89-8867-CC347A4E2CF2");

        /// <summary>
        /// Событие - Плохая видимость спутников
        /// </summary>
        public static readonly Guid Satellites = new Guid("4550CEFF-3091-44E8-8688-5F0F391D6453");

        /// <summary>
        /// Событие - Несанкционированные стоянки
        /// </summary>
        public static readonly Guid Parkings = new Guid("D010A212-0A9D-4858-8D1E-947FFFA84642");

        /// <summary>
        /// Событие - Тревога
        /// </summary>
        public static readonly Guid Alarms = new Guid("E4051600-0A07-4DCA-89EF-19F1FA8D20B4");

        /// <summary>
        /// События - Страховые случаи
        /// </summary>
        public static readonly Guid Accidents = new Guid("A0FABD6A-6F75-45EC-9EE7-BFF478C12E05");

        /// <summary>
        /// События - Нарушение режима труда и отдыха
        /// </summary>
        public static readonly Guid Breaks = new Guid("C2F4899E-69D4-47D8-94F9-5325241342C7");

        /// <summary>
        /// События - Обработка абонентской платы (оплаты службы ГЛОНАСС) и Вкл/Выкл ПИТАНИЯ УСТРОЙСТВА
        /// </summary>
        public static readonly Guid Power = new Guid("EBBA5CB5-0FDF-4635-93BB-DFD533F55A5B");

        /// <summary>
        /// События - выход датчика из ТО за пределы нормативных значений, восстановление датчика
        /// </summary>
        public static readonly Guid UniversalSensor = new Guid("46E4F96E-2F94-476B-8AFE-6182E22B2B9B");

        /// <summary>
        /// События - заправка/слив топлива
        /// </summary>
        public static readonly Guid FuelingDefueling = new Guid("68709F94-D5ED-4ECB-9AC7-CC31CEE028FC");

        /// <summary>
        /// События - сообщения о необходимости проведения ТО
        /// </summary>
        public static readonly Guid Inspections = new Guid("2DC3CD9A-4D26-4C42-B702-D768EFF9444C");

        /// <summary>
        /// События - сообщения о необходимости проведения ТО по моточасам
        /// </summary>
        public static readonly Guid InspectionsMh = new Guid("05E25303-0FA3-454A-9CDE-43A479ADDE53");

        /// <summary>
        /// Событие - Пройденный путь
        /// </summary>
        public static readonly Guid DistancePassed = new Guid("8470DAE2-CFF4-446F-B8BA-F248B2C4D6C6");

        /// <summary>
        /// Событие - Логическое правило
        /// </summary>
        public static readonly Guid LogicRule = new Guid("42117F98-66D2-438E-9E90-9926B94550AD");

        /// <summary>
        /// Событие - Свободный ход
        /// </summary>
        public static readonly Guid HeFreeMovement = new Guid("1053AC6C-99EF-4951-81D2-92CDDBC303DE");

        /// <summary>
        /// Событие - Превышение скорости
        /// </summary>
        public static readonly Guid HeOverspeed = new Guid("057BE581-AAA7-4D70-BD2F-E305BFA26200");
    }
}
