/*
 * Encodes terminal data into a SerializationStream: configurations with their sensors, firmware
 * and calibration tables, plus terminal info and info requests. The public Write overloads are the
 * entry points. TerminalInfo, TerminalInfoRequest, DeviceConfiguration and calibration arrays get
 * a null marker, while TerminalConfiguration and TerminalFirmwareInfo are written bare. Private
 * helpers emit fields in a fixed order that any reader must follow exactly.
 */
#region
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Devices;
using Scout.Plugins.Core.Sensors.Base;
#endregion

namespace Scout.Plugins.Core.Terminals.Serialization
{
	public class TerminalConfigurationWriter :
		ICustomWriter<TerminalConfiguration>,
		ICustomWriter<TerminalConfiguration[]>,
		ICustomWriter<TerminalFirmwareInfo>,
		ICustomWriter<TerminalInfo>,
		ICustomWriter<TerminalInfoRequest>,
		ICustomWriter<DeviceConfigurationCalibration[]>,	
		ICustomWriter<DeviceConfiguration>
	{
		/// <summary>
		/// No null marker is written here, and WriteConfiguration reads fields directly, so data
		/// must not be null.
		/// </summary>
		public void Write(SerializationStream stream, TerminalConfiguration data)
		{
			WriteConfiguration(stream, data);
		}

		public void Write(SerializationStream stream, TerminalConfiguration[] data)
		{
            stream.WriteArray(data, WriteConfiguration);
		}

		public void Write(SerializationStream stream, TerminalFirmwareInfo data)
		{
			WriteDeviceFirmware(stream, data);
		}

		public void Write(SerializationStream stream, TerminalInfo data)
		{
            stream.WriteNullableClass(data, WriteTerminalInfo);
		}

		public void Write(SerializationStream stream, TerminalInfoRequest data)
		{
			stream.WriteNullableClass(data, WriteTerminalInfoRequest);
		}

		public void Write(SerializationStream stream, DeviceConfigurationCalibration[] data)
		{
            stream.WriteNullableClass(data, WriteSensorCalibrationTableItems);
        }

		public void Write(SerializationStream stream, DeviceConfiguration data)
		{
            stream.WriteNullableClass(data, WriteDeviceConfiguration);
        }

		#region Configuration

		/// <summary>
		/// The order is DeviceId, then configuration, firmware and calibration, each behind its own
		/// null marker so any of the three may be absent.
		/// </summary>
		private static void WriteConfiguration(SerializationStream stream, TerminalConfiguration configuration)
		{
			stream.Write(configuration.DeviceId);
			stream.WriteNullableClass(configuration.Configuration, WriteDeviceConfiguration);
			stream.WriteNullableClass(configuration.Firmware, WriteDeviceFirmware);
            stream.WriteNullableClass(configuration.Calibration, WriteSensorCalibrationTableItems);
		}

		private static void WriteDeviceFirmware(SerializationStream stream, TerminalFirmwareInfo firmware)
		{
			stream.Write(firmware.DeviceId);
			stream.Write(firmware.FirmwareVersion);
			stream.Write(firmware.DeviceRevision);
		}

		private static void WriteDeviceConfiguration(SerializationStream stream, DeviceConfiguration configuration)
		{
            // Null Sensors are written as an empty array, so a reader gets zero sensors rather
            // than null.
            stream.WriteArray(configuration.Sensors ?? new DeviceSensorDescriptor[0], WriteDeviceSensorInfo);
		}

		private static void WriteDeviceSensorInfo(SerializationStream stream, DeviceSensorDescriptor sensor)
		{
			// DataSourceType and SensorPort are nullable and each is written with a presence
			// marker, with Name following last.
			stream.WriteNullable(sensor.DataSourceType, WriteDeviceSensorDataType);
            stream.WriteNullable(sensor.SensorPort, stream.Write);
            stream.Write(sensor.Name);
		}

		private static void WriteDeviceSensorDataType(SerializationStream stream, DeviceSensorDataType dataType)
		{
            // The data type is narrowed to ushort before writing.
            stream.Write((ushort)dataType);
		}

		private static void WriteSensorCalibrationTableItems(SerializationStream stream,
            DeviceConfigurationCalibration[] calibrationTables)
		{
			// The count is written by hand and every item carries its own null marker, so a reader
			// reads the length and then that many nullable items; for 3 tables that is one int and
			// three marked items.
			stream.Write(calibrationTables.Length);
            foreach (var calibrationTableItem in calibrationTables)
            {

                stream.WriteNullableClass(calibrationTableItem, WriteCalibrationTableItem);
            }
		}
        private static void WriteCalibrationTableItem(SerializationStream stream, 
            DeviceConfigurationCalibration calibration)
        {
            // AnalogSensorPort comes first, then the table behind a null marker.
            stream.Write(calibration.AnalogSensorPort);
            stream.WriteNullableClass(calibration.CalibrationTable, WriteCalibrationTable);       
        }

        private static void WriteCalibrationTable(SerializationStream stream, 
            CalibrationTable calibrationTable)
        {
			// The point count comes first, then an input/output pair per point in
			// SortedCalibrationPoints order; 2 points give a count of 2 followed by four values.
			stream.Write(calibrationTable.SortedCalibrationPoints.Length);
            foreach (var calibrationPoint in calibrationTable.SortedCalibrationPoints)
            {
                stream.Write(calibrationPoint.InputValue);
                stream.Write(calibrationPoint.OutputValue);
            }
        }

		#endregion

		#region TerminalInfo

		private static void WriteTerminalInfo(SerializationStream stream, TerminalInfo data)
		{
			stream.Write(data.TerminalId);
			// UnitId is the only optional field, written with a presence marker between TerminalId
			// and DeviceId.
			stream.WriteNullable(data.UnitId, stream.Write);
			stream.Write(data.DeviceId);
			stream.Write(data.CompanyId);
		}

		#endregion

		#region TerminalInfoRequest

		private static void WriteTerminalInfoRequest(SerializationStream stream, TerminalInfoRequest data)
		{
			// A request carries only the DeviceId.
			stream.Write(data.DeviceId);
		}

		#endregion
	}
}
