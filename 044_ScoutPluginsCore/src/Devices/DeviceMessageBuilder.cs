/*
 * Collects the parts of one device message step by step and produces a DeviceMessage with version
 * 2. Each navigation setter records its value and marks navigation as present. Sensor readings are
 * appended in call order, duplicates included. ToDataMessage combines what was collected into a
 * Navigation value and a sensor array, and by default encodes both to bytes at once. The static
 * factory instead wraps already encoded navigation and sensor bytes without decoding them.
 */
using System;
using System.Collections.Generic;
using Scout.Infrastructure.Devices;
using Scout.Infrastructure.Geo;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Devices.Serialization;

namespace Scout.Plugins.Core.Devices
{
    public class DeviceMessageBuilder
    {
        public static DeviceMessage CreateDeviceMessage(
                                    ushort version,
                                    DeviceId deviceId,
                                    DateTime messageTimeUtc,
                                    DateTime receiveTimeUtc,
                                    byte[] navigationData,
                                    byte[] sensorsData)
        {
            // The arrays are not checked here; decoding waits until the message's Navigation or
            // Sensors property is first read.
            return new DeviceMessage(version, deviceId, messageTimeUtc, receiveTimeUtc, navigationData, sensorsData);
        }

        private readonly List<DeviceSensorData> _sensors;
        /// <summary>
        /// Stamped on each message that ToDataMessage creates; the static factory takes the version
        /// from its caller instead.
        /// </summary>
        private const ushort DeviceMessageVersion = 2;
        private readonly DeviceId _deviceId;
        private readonly DateTime _messageTime;
        private bool _hasNavigation;
        private NavigationSystemType _navigationSystemType;
        private byte? _satteliteCount;
        private Location? _location;
        private short? _angle;
        private double? _altitudeM;
        private double? _speedKmh;
        private bool? _hardwareValidation;
        private readonly DateTime _receiveTime;

        public DeviceMessageBuilder(DeviceId deviceId, DateTime messageTime, DateTime? receiveTime = null)
        {
            _deviceId = deviceId;
            _messageTime = messageTime;
            // When no receive time is given, the UTC time at which the builder is constructed is
            // used, not the time ToDataMessage runs.
            _receiveTime = receiveTime ?? DateTime.UtcNow;
            _sensors = new List<DeviceSensorData>();
        }

        /// <summary>
        /// Copies every field of the given fix and overwrites values from earlier navigation
        /// setters, including with nulls where the fix has none.
        /// </summary>
        public void SetNavigation(Navigation navigation)
        {
            _hasNavigation = true;
            _navigationSystemType = navigation.NavigationSystemType;
            _satteliteCount = navigation.SatellitesCount;
            _location = navigation.Location;
            _angle = navigation.Angle;
            _altitudeM = navigation.AltitudeM;
            _speedKmh = navigation.SpeedKmh;
            _hardwareValidation = navigation.HardwareValidation;

        }
        public void SetLocation(Location location)
        {
            _hasNavigation = true;
            _location = location;
        }
        /// <summary>
        /// Wraps the coordinates in a Location; the order is latitude, then longitude.
        /// </summary>
        public void SetLocation(double latitude, double longitude) { SetLocation(new Location(latitude, longitude)); }
        public void SetAltitudeMeters(double altitudeM)
        {
            _hasNavigation = true;
            _altitudeM = altitudeM;
        }
        public void SetSattelitesCount(byte sattelitesCount)
        {
            _hasNavigation = true;
            _satteliteCount = sattelitesCount;
        }
        public void SetAngle(short angle)
        {
            _hasNavigation = true;
            _angle = angle;
        }
        public void SetSpeed(double speedKmh)
        {
            _hasNavigation = true;
            _speedKmh = speedKmh;
        }
        public void SetNavigationSystemType(NavigationSystemType navigationSystemType)
        {
            _hasNavigation = true;
            _navigationSystemType = navigationSystemType;
        }
        public void SetIsValidOnDevice(bool isValidOnDevice)
        {
            _hasNavigation = true;
            _hardwareValidation = isValidOnDevice;
        }

        public void SetSensorValue<T>(T value, DeviceSensorDataType dataSourceType, ushort dataSourcePort) where T : struct
        {
            // ClrTypeHelper derives the type tag from the value, and the value is boxed into the
            // reading.
            _sensors.Add(new DeviceSensorData(dataSourceType, dataSourcePort, ClrTypeHelper.GetClrType(value), value));
        }

        public void SetSensorValue(string value, DeviceSensorDataType dataSourceType, ushort dataSourcePort)
        {
            // The string is wrapped in ScoutString and tagged as ClrType.String.
            _sensors.Add(new DeviceSensorData(dataSourceType, dataSourcePort, ClrType.String, new ScoutString(value)));
        }

        public void SetSensorValue(DeviceSensorData sensorData)
        {
            // The reading is added as given, with no check against readings already collected for
            // the same port.
            _sensors.Add(sensorData);
        }

        /// <summary>
        /// A navigation value is built only when a navigation setter was called. Fields that
        /// were never set stay null, and the navigation system type keeps its default.
        /// </summary>
        public DeviceMessage ToDataMessage(bool createBinaryData = true)
        {
            // If no navigation setter was called, the message carries no fix at all, and its
            // NavigationData stays null even when createBinaryData is true.
            Navigation? nav = !_hasNavigation
                ? (Navigation?)null
                : new Navigation(_navigationSystemType, _satteliteCount, _location, _altitudeM, _angle, _speedKmh, _hardwareValidation);

            // ToArray takes a snapshot of the list, so readings added later do not change this
            // message, and the builder can be used again to produce another.
            return new DeviceMessage(DeviceMessageVersion, _deviceId, _messageTime, _receiveTime, nav, _sensors.ToArray(), createBinaryData);
        }
    }
}
