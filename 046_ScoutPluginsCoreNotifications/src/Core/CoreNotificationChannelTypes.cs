/*
 * Six notification channel kinds, each keyed by a fixed Guid, are registered with and removed from
 * two singleton controllers. Register first adds a descriptor for each channel to
 * NotificationChannelDescriptionController, then adds serializers to
 * NotificationChannelSerializationController. Unregister undoes these steps in the reverse order.
 * When the serialization controller instance is null, the serializer steps are skipped but the
 * descriptor steps still run. The class keeps no state of its own beyond the six Guid fields.
 */
using System;
using Scout.Plugins.Core.Notifications.Channels;
using Scout.Plugins.Core.Notifications.Core.Channels.Email.Serialization;
using Scout.Plugins.Core.Notifications.Core.Channels.Kafka.Serialization;
using Scout.Plugins.Core.Notifications.Core.Channels.Msmq.Serialization;
using Scout.Plugins.Core.Notifications.Core.Channels.Sms.BeelineSms.Serialization;
using Scout.Plugins.Core.Notifications.Core.Channels.Sms.MtsSms.Serialization;
using Scout.Plugins.Core.Notifications.Core.Channels.Studio.Serialization;
using Scout.Plugins.Core.Notifications.Properties;

namespace Scout.Plugins.Core.Notifications.Core
{
    public static class CoreNotificationChannelTypes
    {
        /// <summary>
        /// These Guids are the keys in both controllers, and their text form is also the descriptor
        /// id. Changing a value therefore changes every lookup key. Any registration made with the
        /// old value would no longer be found by Unregister.
        /// </summary>
        public static readonly Guid Email = new Guid("D2133224-41F9-4382-A740-23C5F00384D9");
        public static readonly Guid Studio = new Guid("A33936D1-D957-4379-A4FE-0A2542343E46");
        public static readonly Guid Msmq = new Guid("68B23C61-F72B-4F30-86AD-E1043F259B2F");
        public static readonly Guid BeelineSms = new Guid("7DF1529C-AD4E-4DC8-822E-5CBD734659FC");
        public static readonly Guid MtsSms = new Guid("AA9A4B39-BF22-43F8-AA05-6E6DA22B7C08");
        public static readonly Guid Kafka = new Guid("11A0B32D-1647-4CA7-B17D-0D85AB281454");

        /// <summary>
        /// Descriptors are registered before serializers, so by the time a serializer exists for a
        /// channel, its descriptor is already in place.
        /// </summary>
        public static void Register()
        {
            RegisterDescriptors();
            RegisterSerializers();
        }

        private static void RegisterDescriptors()
        {
            var descriptionController = NotificationChannelDescriptionController.Instance;

            // Each descriptor's id is Guid.ToString(), which gives the default hyphenated
            // lowercase form, for example "d2133224-41f9-4382-a740-23c5f00384d9". The title comes
            // from the localized Resources, and the third argument is null for all six channels.
            descriptionController.RegisterDescriptor(Email, new NotificationChannelDescriptor(Email.ToString(), Resources.Channel_Email_Title, null));
            descriptionController.RegisterDescriptor(Msmq, new NotificationChannelDescriptor(Msmq.ToString(), Resources.Channel_Msmq_Title, null));
            descriptionController.RegisterDescriptor(Studio, new NotificationChannelDescriptor(Studio.ToString(), Resources.Channel_StudioPopup_Title, null));
            descriptionController.RegisterDescriptor(BeelineSms, new NotificationChannelDescriptor(BeelineSms.ToString(), Resources.Channel_BeelineSms_Title, null));
            descriptionController.RegisterDescriptor(MtsSms, new NotificationChannelDescriptor(MtsSms.ToString(), Resources.Channel_MtsSms_Title, null));
            descriptionController.RegisterDescriptor(Kafka, new NotificationChannelDescriptor(Kafka.ToString(), Resources.Channel_Kafka_Title, null));
        }

        private static void RegisterSerializers()
        {
            var serializationController = NotificationChannelSerializationController.Instance;

            // With no serialization controller, the method returns before any serializer is
            // created. Register still finishes with all six descriptors registered.
            if (serializationController == null)
            {
                return;
            }

            // One serializer instance is passed to both registration calls for its channel, so
            // channel configuration and scenario channel settings for Email share the same object.
            // The same pattern repeats for each channel below.
            var emailSerializer = new CoreNotificationChannelEmailSerializer();
            serializationController.RegisterChannelConfigurationSerializer(Email, emailSerializer);
            serializationController.RegisterScenarioChannelSettingsSerializer(Email, emailSerializer);

            var msmqSerializer = new CoreNotificationChannelMsmqSerializer();
            serializationController.RegisterChannelConfigurationSerializer(Msmq, msmqSerializer);
            serializationController.RegisterScenarioChannelSettingsSerializer(Msmq, msmqSerializer);

            var studioSerializer = new CoreNotificationChannelStudioSerializer();
            serializationController.RegisterChannelConfigurationSerializer(Studio, studioSerializer);
            serializationController.RegisterScenarioChannelSettingsSerializer(Studio, studioSerializer);

            // Each SMS provider has its own Guid and serializer type, so the two SMS providers are
            // registered as separate channels.
            var beelineSmsSerializer = new CoreNotificationChannelBeelineSmsSerializer();
            serializationController.RegisterChannelConfigurationSerializer(BeelineSms, beelineSmsSerializer);
            serializationController.RegisterScenarioChannelSettingsSerializer(BeelineSms, beelineSmsSerializer);

            var mtsSmsSerializer = new CoreNotificationChannelMtsSmsSerializer();
            serializationController.RegisterChannelConfigurationSerializer(MtsSms, mtsSmsSerializer);
            serializationController.RegisterScenarioChannelSettingsSerializer(MtsSms, mtsSmsSerializer);

            var kafkaSerializer = new CoreNotificationChannelKafkaSerializer();
            serializationController.RegisterChannelConfigurationSerializer(Kafka, kafkaSerializer);
            serializationController.RegisterScenarioChannelSettingsSerializer(Kafka, kafkaSerializer);
        }

        /// <summary>
        /// Serializers are removed before descriptors, mirroring Register in reverse, so a
        /// descriptor is never dropped while its serializers are still registered.
        /// </summary>
        public static void Unregister()
        {
            UnregisterSerializers();
            UnregisterDescriptors();
        }

        private static void UnregisterDescriptors()
        {
            var descriptionController = NotificationChannelDescriptionController.Instance;

            // Removal uses only the Guid key. Each call matches one RegisterDescriptor call in
            // RegisterDescriptors.
            descriptionController.UnregisterDescriptor(Email);
            descriptionController.UnregisterDescriptor(Msmq);
            descriptionController.UnregisterDescriptor(Studio);
            descriptionController.UnregisterDescriptor(BeelineSms);
            descriptionController.UnregisterDescriptor(MtsSms);
            descriptionController.UnregisterDescriptor(Kafka);
        }

        private static void UnregisterSerializers()
        {
            var serializationController = NotificationChannelSerializationController.Instance;

            // This is the same null guard as in RegisterSerializers. When the controller is
            // missing, only the descriptors are removed.
            if (serializationController == null)
            {
                return;
            }

            // Both the channel configuration and the scenario channel settings registrations are
            // removed for each channel. This matches the pair of calls made in
            // RegisterSerializers, so a channel added there should also get both calls here.
            serializationController.UnregisterChannelConfigurationSerializer(Email);
            serializationController.UnregisterScenarioChannelSettingsSerializer(Email);

            serializationController.UnregisterChannelConfigurationSerializer(Msmq);
            serializationController.UnregisterScenarioChannelSettingsSerializer(Msmq);

            serializationController.UnregisterChannelConfigurationSerializer(Studio);
            serializationController.UnregisterScenarioChannelSettingsSerializer(Studio);

            serializationController.UnregisterChannelConfigurationSerializer(BeelineSms);
            serializationController.UnregisterScenarioChannelSettingsSerializer(BeelineSms);

            serializationController.UnregisterChannelConfigurationSerializer(MtsSms);
            serializationController.UnregisterScenarioChannelSettingsSerializer(MtsSms);

            serializationController.UnregisterChannelConfigurationSerializer(Kafka);
            serializationController.UnregisterScenarioChannelSettingsSerializer(Kafka);
        }
    }
}
