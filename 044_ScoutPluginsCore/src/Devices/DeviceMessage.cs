/*
 * Holds one message from a device: its version, device id, message and receive times, an optional
 * navigation fix and its sensor readings. Navigation and sensors each exist in two forms: a
 * decoded value, and a byte array produced by CustomSerializer with the shared reader and writer.
 * Each form is filled from the other on first access and then cached. Of the navigation and sensor
 * data, only the two byte arrays carry DataMember, so the data contract form holds the binary
 * payloads. Messages come from DeviceMessageBuilder, either built from values or wrapped around
 * stored byte arrays.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Scout.Infrastructure.Devices;
using Scout.Infrastructure.Geo;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Devices.Serialization;

namespace Scout.Plugins.Core.Devices
{
    [DataContract]
    public class DeviceMessage : IDeviceData
    {
        /// <summary>
        /// One reader and one writer are shared by all messages and passed to CustomSerializer for
        /// every decode and encode.
        /// </summary>
        private static readonly DeviceMessageReader Reader = new DeviceMessageReader();
        private static readonly DeviceMessageWriter Writer = new DeviceMessageWriter();
        private Navigation? _navigation;
        private byte[] _navigationData;
        private DeviceSensorData[] _sensors;
        private byte[] _sensorsData;

        /// <summary>
        /// Used by the other constructors and by Clone, which then fill the fields themselves.
        /// </summary>
        private DeviceMessage() { }

        internal DeviceMessage(
            ushort version,
            DeviceId deviceId,
            DateTime messageTimeUtc,
            DateTime receiveTimeUtc,
            Navigation? navigation,
            DeviceSensorData[] sensors,
            bool createBinaryData = false)
            : this()
        {
            Version = version;
            DeviceId = deviceId;
            MessageTimeUtc = messageTimeUtc;
            ReceiveTimeUtc = receiveTimeUtc;
            Navigation = navigation;
            // A null sensor list becomes an empty array, so UpdateSensorsData still encodes an
            // empty list rather than leaving the bytes null.
            Sensors = sensors ?? new DeviceSensorData[] { };

            // Without createBinaryData, the byte arrays stay null until NavigationData or
            // SensorsData is first read, which then encodes them.
            if (!createBinaryData) return;

            UpdateNavigationData();
            UpdateSensorsData();
        }

        internal DeviceMessage(
            ushort version,
            DeviceId deviceId,
            DateTime messageTimeUtc,
            DateTime receiveTimeUtc,
            byte[] navigationData,
            byte[] sensorsData)
            : this()
        {
            Version = version;
            DeviceId = deviceId;
            MessageTimeUtc = messageTimeUtc;
            ReceiveTimeUtc = receiveTimeUtc;
            // Only the binary forms are set here; Navigation and Sensors decode from them when
            // first read.
            NavigationData = navigationData;
            SensorsData = sensorsData;
        }

        [DataMember]
        public ushort Version { get; private set; }

        [DataMember(EmitDefaultValue = false)]
        public DateTime MessageTimeUtc { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public DateTime ReceiveTimeUtc { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public DeviceId DeviceId { get; private set; }

        /// <summary>
        /// The interface timestamp is the time the device put on the message, not the receive time.
        /// </summary>
        DateTime IDeviceData.TimestampUtc { get { return MessageTimeUtc; } }

        public Navigation? Navigation
        {
            get
            {
                // A cached fix returns at once. A missing fix is not cached, so each read of a
                // message without navigation goes through NavigationData again.
                if (_navigation.HasValue) return _navigation;

                var nData = NavigationData;
                // Fewer than two bytes counts as no navigation. For example, a zero-length array
                // yields null without calling the deserializer.
                if (nData == null || nData.Length < 2) return null;

                // The decoded fix is cached in _navigation, so later reads skip the deserializer.
                _navigation = CustomSerializer.Instance.Deserialize<Navigation?>(Reader, SerializedObject.FromByteArray(nData));

                return _navigation;
            }
            private set { _navigation = value; }
        }

        [DataMember(EmitDefaultValue = false)]
        public byte[] NavigationData
        {
            get
            {
                if (_navigationData != null) return _navigationData;
                UpdateNavigationData();
                return _navigationData;
            }
            private set { _navigationData = value; }
        }

        public DeviceSensorData[] Sensors
        {
            get
            {
                if (_sensors != null) return _sensors;
                var data = _sensorsData;
                // Reads the backing field directly rather than SensorsData, so nothing is encoded
                // here; a message holding neither form returns null.
                if (data == null || data.Length < 2) return null;

                // The decoded array is cached in _sensors, so later reads skip the deserializer.
                _sensors = CustomSerializer.Instance.Deserialize<DeviceSensorData[]>(Reader, SerializedObject.FromByteArray(_sensorsData));
                return _sensors;
            }
            private set { _sensors = value; }
        }
        IList<DeviceSensorData> IDeviceData.Sensors { get { return Sensors; } }

        [DataMember(EmitDefaultValue = false)]
        public byte[] SensorsData
        {
            get
            {
                // When only the decoded array exists, the first read encodes it and keeps the
                // bytes; with neither form present, the result stays null.
                if (_sensorsData != null) return _sensorsData;
                UpdateSensorsData();
                return _sensorsData;
            }
            private set { _sensorsData = value; }
        }

        private void UpdateNavigationData()
        {
            // No fix means no bytes, so NavigationData stays null and, with EmitDefaultValue
            // false, is left out of the data contract output.
            if (!_navigation.HasValue) return;
            _navigationData = CustomSerializer.Instance.Serialize(Writer, _navigation).ToByteArray();
        }

        private void UpdateSensorsData()
        {
            if (_sensors == null) return;
            // Encodes the whole sensor array in one call with the shared writer.
            _sensorsData = CustomSerializer.Instance.Serialize(Writer, _sensors).ToByteArray();
        }

        /// <summary>
        /// Builds the copy from the property getters, so reading them here may first decode or
        /// encode a missing form and cache it on the source as well.
        /// </summary>
        public DeviceMessage Clone()
        {
            // The copy gets a new array of the same length, or a zero-length one when Sensors is
            // null. Each element is a struct copy, but the boxed Value inside each reading is the
            // same object in both messages.
            DeviceSensorData[] sensorsCopy = new DeviceSensorData[this.Sensors != null ? this.Sensors.Length : 0];
            if (this.Sensors != null)
                for (int i = 0; i < sensorsCopy.Length; i++)
                {
                    sensorsCopy[i] = this.Sensors[i];
                }

            DeviceMessage copy = new DeviceMessage()
            {
                Version = this.Version,
                MessageTimeUtc = this.MessageTimeUtc,
                ReceiveTimeUtc = this.ReceiveTimeUtc,
                DeviceId = this.DeviceId,
                Navigation = this.Navigation,
                NavigationData = this.NavigationData,
                Sensors = sensorsCopy,
                SensorsData = this.SensorsData,
            };

            return copy;
        }

        /// <summary>
        /// Writes a semicolon-separated summary of the identity, message time and navigation
        /// fields. Sensor readings are left out, and latitude and longitude appear only when the
        /// fix has a location.
        /// </summary>
        public override string ToString()
        {
            var currentMessageBuilder = new System.Text.StringBuilder();
            currentMessageBuilder.AppendFormat("DeviceType: {0}; ", DeviceId.DeviceType);
            currentMessageBuilder.AppendFormat("SerialId: {0}; ", DeviceId.SerialId);
            currentMessageBuilder.AppendFormat("MessageTimeUtc: {0}; ", MessageTimeUtc);
            currentMessageBuilder.AppendFormat("Navigation.HasValue: {0}; ", Navigation.HasValue);
            if (Navigation.HasValue)
            {
                currentMessageBuilder.AppendFormat("AltitudeM: {0}; ", Navigation.Value.AltitudeM);
                currentMessageBuilder.AppendFormat("Angle: {0}; ", Navigation.Value.Angle);
                currentMessageBuilder.AppendFormat("HardwareValidation: {0}; ", Navigation.Value.HardwareValidation);
                if (Navigation.Value.Location.HasValue)
                {
                    currentMessageBuilder.AppendFormat("Latitude: {0}; ", Navigation.Value.Location.Value.Latitude);
                    currentMessageBuilder.AppendFormat("Longitude: {0}; ", Navigation.Value.Location.Value.Longitude);
                }
                currentMessageBuilder.AppendFormat("NavigationSystemType: {0}; ", Navigation.Value.NavigationSystemType);
                currentMessageBuilder.AppendFormat("SatellitesCount: {0}; ", Navigation.Value.SatellitesCount);
                currentMessageBuilder.AppendFormat("SpeedKmh: {0}; ", Navigation.Value.SpeedKmh);
            }

            return currentMessageBuilder.ToString();
        }
    }
}
