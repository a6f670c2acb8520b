/*
 * Rebuilds terminal configuration, firmware, calibration, sensor layout and terminal lookup
 * objects from a DeserializationStream. Each interface entry point delegates to a private reader,
 * and those readers call one another. A full terminal configuration is read as a device id, then
 * an optional sensor configuration, optional firmware and optional calibration tables. Every value
 * is consumed strictly in sequence, so each reader must mirror the writer's field order exactly.
 * No state is kept between calls.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Devices;
using Scout.Plugins.Core.Sensors.Base;

namespace Scout.Plugins.Core.Terminals.Serialization
{
    public class TerminalConfigurationReader :
        ICustomReader<TerminalConfiguration>,
        ICustomReader<TerminalConfiguration[]>,
        ICustomReader<TerminalFirmwareInfo>,
        ICustomReader<TerminalInfo>,
        ICustomReader<TerminalInfoRequest>,
        ICustomReader<DeviceConfigurationCalibration[]>,
        ICustomReader<DeviceConfiguration>
    {
        /// <summary>
        /// The entry points are explicit interface implementations, reachable only through an
        /// ICustomReader&lt;T&gt; reference. This one and the firmware one call their readers
        /// without ReadNullableClass, so they always return a new object. The other single-object
        /// entry points go through ReadNullableClass.
        /// </summary>
        TerminalConfiguration ICustomReader<TerminalConfiguration>.Read(DeserializationStream stream)
        {
            return ReadConfiguration(stream);
        }

        TerminalConfiguration[] ICustomReader<TerminalConfiguration[]>.Read(DeserializationStream stream)
        {
            return stream.ReadArray(ReadConfiguration);
        }

        TerminalFirmwareInfo ICustomReader<TerminalFirmwareInfo>.Read(DeserializationStream stream)
        {
            return ReadDeviceFirmware(stream);
        }

        DeviceConfigurationCalibration[] ICustomReader<DeviceConfigurationCalibration[]>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadSensorCalibrationTableItems);
        }

        TerminalInfo ICustomReader<TerminalInfo>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadTerminalInfo);
        }

        TerminalInfoRequest ICustomReader<TerminalInfoRequest>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadTerminalInfoRequest);
        }

        DeviceConfiguration ICustomReader<DeviceConfiguration>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClass(ReadDeviceConfiguration);
        }

        private TerminalConfiguration ReadConfiguration(DeserializationStream stream)
        {
            // Object initializer members are evaluated in textual order, so these four reads run
            // top to bottom, and reordering the lines changes the wire layout. The device id has
            // no null wrapper; the other three parts do.
            var terminalConfiguration = new TerminalConfiguration
            {
                DeviceId = stream.ReadDeviceId(),
                Configuration = stream.ReadNullableClass(ReadDeviceConfiguration),
                Firmware = stream.ReadNullableClass(ReadDeviceFirmware),
                Calibration = stream.ReadNullableClass(ReadSensorCalibrationTableItems)
            };

            return terminalConfiguration;
        }

        private static TerminalFirmwareInfo ReadDeviceFirmware(DeserializationStream stream)
        {
            var deviceId = stream.ReadDeviceId();
            var firmwareVersion = stream.ReadString();
            var deviceRevision = stream.ReadString();

            var result = new TerminalFirmwareInfo(deviceId, firmwareVersion, deviceRevision);
            return result;
        }

        private DeviceConfigurationCalibration[] ReadSensorCalibrationTableItems(DeserializationStream stream)
        {
            // The list is count-prefixed: an Int32 length, then that many items, each behind its
            // own null wrapper. A length of 0 yields an empty array, and a negative length makes
            // the array allocation throw OverflowException.
            var arrayLength = stream.ReadInt32();

            var calibrationTableItems = new DeviceConfigurationCalibration[arrayLength];
            for (var i = 0; i < arrayLength; i++)
            {
                calibrationTableItems[i] = stream.ReadNullableClass(ReadCalibrationTableItem);
            }

            return calibrationTableItems;
        }

        private DeviceConfigurationCalibration ReadCalibrationTableItem(DeserializationStream stream)
        {
            // Each calibration entry is an Int32 descriptor message id followed by an optional
            // table.
            var descriptorMessageId = stream.ReadInt32();
            var calibrationTable = stream.ReadNullableClass(ReadCalibrationTable);
            var result = new DeviceConfigurationCalibration(descriptorMessageId, calibrationTable);
            return result;
        }

        private static CalibrationTable ReadCalibrationTable(DeserializationStream stream)
        {
            // Points are a count followed by pairs of doubles, input before output. For example, a
            // count of 2 reads in0, out0, in1, out1 and yields two points in that order.
            var arrayLength = stream.ReadInt32();
            var points = new CalibrationPoint[arrayLength];
            for (var i = 0; i < arrayLength; i++)
            {
                var inputValue = stream.ReadDouble();
                var outputValue = stream.ReadDouble();
                points[i] = new CalibrationPoint(inputValue, outputValue);
            }
            return new CalibrationTable(points);
        }

        private DeviceConfiguration ReadDeviceConfiguration(DeserializationStream stream)
        {
            var configuration = new DeviceConfiguration
            {
                Sensors = stream.ReadArray(ReadDeviceSensorDescriptor)
            };
            return configuration;
        }

        private DeviceSensorDescriptor ReadDeviceSensorDescriptor(DeserializationStream stream)
        {
            // Each sensor is read as an optional data-source type, then an optional port, then the
            // name, in that order.
            var sensor = new DeviceSensorDescriptor
            {
                DataSourceType = stream.ReadNullable(ReadDeviceSensorDataType),
                SensorPort = stream.ReadNullable(stream.ReadUInt16),
                Name = stream.ReadString()
            };

            return sensor;
        }

        private static DeviceSensorDataType ReadDeviceSensorDataType(DeserializationStream stream)
        {
            // The UInt16 is cast straight to the enum with no range check, so a number with no
            // named member still becomes a DeviceSensorDataType value.
            return (DeviceSensorDataType)stream.ReadUInt16();
        }

        private TerminalInfo ReadTerminalInfo(DeserializationStream stream)
        {
            // The wire order is an Int32 terminal id, an optional Int32 unit id, the device id,
            // then an Int32 company id.
            var result = new TerminalInfo
            {
                TerminalId = stream.ReadInt32(),
                UnitId = stream.ReadNullable(stream.ReadInt32),
                DeviceId = stream.ReadDeviceId(),
                CompanyId = stream.ReadInt32()
            };
            return result;
        }

        private static TerminalInfoRequest ReadTerminalInfoRequest(DeserializationStream stream)
        {
            var result = new TerminalInfoRequest
            {
                DeviceId = stream.ReadDeviceId(),
            };
            return result;
        }
    }
}
