/*
 * Rebuilds online-data requests and responses for units and terminals, plus sensor custom-data and
 * telemetry-visibility messages, from a DeserializationStream. Each interface method calls
 * ReadNullableClassWithVersion, whose body reader also receives a byte that the readers treat as a
 * version. Unit requests and responses accept versions 1 and 2, and every other kind accepts only
 * 1; any other value raises SerializationException. Sensor definitions and sensor values are
 * handed to one SensorValuesReader kept for the reader's lifetime. Fields are read strictly in
 * sequence, and the version 2 unit readers and the terminal readers use the same field sequence,
 * differing only in the type they build.
 */
using System.Runtime.Serialization;
using Scout.Infrastructure.Geo;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Devices;
using Scout.Plugins.Core.Sensors;
using Scout.Plugins.Core.Sensors.Serialization;

namespace Scout.Plugins.Core.OnlineData.Serialization
{
    public class OnlineDataReader :
        ICustomReader<UnitOnlineDataRequest>, ICustomReader<UnitOnlineDataResponse>,
        ICustomReader<TerminalOnlineDataRequest>, ICustomReader<TerminalOnlineDataResponse>,
        ICustomReader<OnlineDataRequest>, ICustomReader<TerminalOnlineDataDtoCollection>,
        ICustomReader<ChangeTelemetryVisibilityRequest>,
        ICustomReader<UnitOnlineDataSensorCustomsRequest>, ICustomReader<UnitOnlineDataSensorCustomsResponse>
    {
        /// <summary>
        /// Shared by every method that reads sensor definitions or sensor values. It is created
        /// once in the constructor and never replaced.
        /// </summary>
        private readonly SensorValuesReader _sensorValuesReader;

        public OnlineDataReader()
        {
            _sensorValuesReader = new SensorValuesReader();
        }

        /// <summary>
        /// The version byte goes to ReadUnitOnlineDataRequest, which picks the version 1 or version
        /// 2 layout.
        /// </summary>
        UnitOnlineDataRequest ICustomReader<UnitOnlineDataRequest>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClassWithVersion(ReadUnitOnlineDataRequest);
        }

        UnitOnlineDataResponse ICustomReader<UnitOnlineDataResponse>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClassWithVersion(ReadUnitOnlineDataResponse);
        }

        TerminalOnlineDataRequest ICustomReader<TerminalOnlineDataRequest>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClassWithVersion(ReadTerminalOnlineDataRequest);
        }

        TerminalOnlineDataResponse ICustomReader<TerminalOnlineDataResponse>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClassWithVersion(ReadTerminalOnlineDataResponse);
        }

        /// <summary>
        /// Kinds with a single layout go through ReadOnlyVersionOne. It adapts a body reader that
        /// takes no version to the two-argument form that ReadNullableClassWithVersion expects.
        /// </summary>
        OnlineDataRequest ICustomReader<OnlineDataRequest>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClassWithVersion(ReadOnlyVersionOne(ReadOnlineDataRequest));
        }

        TerminalOnlineDataDtoCollection ICustomReader<TerminalOnlineDataDtoCollection>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClassWithVersion(ReadOnlyVersionOne(ReadTerminalOnlineDataDtoCollection));
        }

        ChangeTelemetryVisibilityRequest ICustomReader<ChangeTelemetryVisibilityRequest>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClassWithVersion(ReadOnlyVersionOne(ReadChangeTelemetryVisibilityRequest));
        }

        UnitOnlineDataSensorCustomsRequest ICustomReader<UnitOnlineDataSensorCustomsRequest>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClassWithVersion(ReadOnlyVersionOne(ReadUnitOnlineDataSensorCustomsRequest));
        }

        UnitOnlineDataSensorCustomsResponse ICustomReader<UnitOnlineDataSensorCustomsResponse>.Read(DeserializationStream stream)
        {
            return stream.ReadNullableClassWithVersion(ReadOnlyVersionOne(ReadUnitOnlineDataSensorCustomsResponse));
        }

        /// <summary>
        /// These kinds have one layout so far (OnlineDataWriter.OtherVersion); any other version
        /// byte throws, as for the unit and terminal kinds.
        /// </summary>
        private static System.Func<DeserializationStream, byte, T> ReadOnlyVersionOne<T>(System.Func<DeserializationStream, T> read)
        {
            // The lambda captures read and checks the version before calling it, so on an unknown
            // version the body reader is never invoked.
            return (stream, version) =>
            {
                if (version != 1)
                    throw new SerializationException();

                return read(stream);
            };
        }

        private OnlineDataRequest ReadOnlineDataRequest(DeserializationStream stream)
        {
            // Device ids come first, then sensor definitions, each as its own array. The two are
            // read independently, so their lengths need not match.
            var terminals = stream.ReadArray(stream.ReadDeviceId);
            var sensors = stream.ReadArray(_sensorValuesReader.ReadSensorValueDefinition);

            return new OnlineDataRequest(terminals, sensors);
        }

        private TerminalOnlineDataDtoCollection ReadTerminalOnlineDataDtoCollection(DeserializationStream stream)
        {
            return new TerminalOnlineDataDtoCollection { Terminals = stream.ReadArray(ReadTerminalOnlineDataDtoV1) };
        }

        private static ChangeTelemetryVisibilityRequest ReadChangeTelemetryVisibilityRequest(DeserializationStream stream)
        {
            var deviceId = stream.ReadDeviceId();
            // Each message id is two Int32 values in a row, passed to DeviceMessageDbId in the
            // order read. The lambda's str is the same stream.
            var messageIds = stream.ReadArray(str => new DeviceMessageDbId(str.ReadInt32(), str.ReadInt32()));
            var visibilityValue = stream.ReadBoolean();

            return new ChangeTelemetryVisibilityRequest(deviceId, messageIds, visibilityValue);
        }

        private UnitOnlineDataSensorCustomsRequest ReadUnitOnlineDataSensorCustomsRequest(DeserializationStream stream)
        {
            // Both lists are read with ReadCollection, while ReadOnlineDataRequest reads arrays.
            var unitIds = stream.ReadCollection(stream.ReadInt32);
            var sensors = stream.ReadCollection(_sensorValuesReader.ReadSensorValueDefinition);

            return new UnitOnlineDataSensorCustomsRequest(unitIds, sensors);
        }

        private static UnitOnlineDataSensorCustomsResponse ReadUnitOnlineDataSensorCustomsResponse(DeserializationStream stream)
        {
            var isSuccess = stream.ReadBoolean();
            var errorText = stream.ReadString();
            // Result and error text come before the data, but the constructor takes the data
            // second and the error text last.
            var data = stream.ReadNullableCollection(ReadUnitOnlineDataSensorCustomsDto);

            return new UnitOnlineDataSensorCustomsResponse(isSuccess, data, errorText);
        }

        private static UnitOnlineDataSensorCustomsDto ReadUnitOnlineDataSensorCustomsDto(DeserializationStream stream)
        {
            var unitId = stream.ReadInt32();
            // Each unit entry is its Int32 id followed by a collection of per-sensor custom data.
            var customDatas = stream.ReadCollection(ReadSensorCustomData);

            return new UnitOnlineDataSensorCustomsDto(unitId, customDatas);
        }

        private static SensorCustomData ReadSensorCustomData(DeserializationStream stream)
        {
            // The type is stored as a UInt16 and cast to SensorType. C# enum casts do not check
            // the value, so a number with no named member is kept unchanged.
            var sensorType = (SensorType)stream.ReadUInt16();
            var sensorNumber = stream.ReadUInt16();
            // Four strings follow in a fixed order: sensor name, measure name, then the text for
            // true and the text for false.
            var sensorName = stream.ReadString();
            var measureName = stream.ReadString();
            var trueText = stream.ReadString();
            var falseText = stream.ReadString();

            return new SensorCustomData(sensorType, sensorNumber, sensorName, measureName, trueText, falseText);
        }


        private UnitOnlineDataRequest ReadUnitOnlineDataRequest(DeserializationStream stream, byte version)
        {
            // The two layouts differ only in the originalData flag, which version 2 adds right
            // after the ids.
            switch (version)
            {
                case 1:
                    return ReadUnitOnlineDataRequestV1(stream);

                case 2:
                    return ReadUnitOnlineDataRequestV2(stream);

                default:
                    throw new SerializationException();
            }
        }

        private UnitOnlineDataResponse ReadUnitOnlineDataResponse(DeserializationStream stream, byte version)
        {
            // The versions differ in the layout of each element of the data list: version 2
            // elements carry a device id after the unit id.
            switch (version)
            {
                case 1:
                    return ReadUnitOnlineDataResponseV1(stream);

                case 2:
                    return ReadUnitOnlineDataResponseV2(stream);

                default:
                    throw new SerializationException();
            }
        }

        private TerminalOnlineDataRequest ReadTerminalOnlineDataRequest(DeserializationStream stream, byte version)
        {
            // Terminal kinds have one layout, and any version other than 1 throws before the body
            // is read.
            if (version == 1)
                return ReadTerminalOnlineDataRequestV1(stream);

            throw new SerializationException();
        }

        private TerminalOnlineDataResponse ReadTerminalOnlineDataResponse(DeserializationStream stream, byte version)
        {
            if (version == 1)
                return ReadTerminalOnlineDataResponseV1(stream);

            throw new SerializationException();
        }

        private UnitOnlineDataRequest ReadUnitOnlineDataRequestV1(DeserializationStream stream)
        {
            var ids = stream.ReadCollection(stream.ReadInt32);
            // The version 1 stream has no originalData flag, so false is passed as the
            // constructor's second argument.
            var navigation = stream.ReadBoolean();
            var identification = stream.ReadBoolean();
            var driverIdentification = stream.ReadBoolean();
            var tripStarted = stream.ReadBoolean();
            var sensorValueDefinitions = stream.ReadCollection(_sensorValuesReader.ReadSensorValueDefinition);

            return new UnitOnlineDataRequest(ids, false, navigation, identification, driverIdentification, tripStarted, sensorValueDefinitions);
        }

        private UnitOnlineDataRequest ReadUnitOnlineDataRequestV2(DeserializationStream stream)
        {
            var ids = stream.ReadCollection(stream.ReadInt32);
            // The one field added in version 2, read after the ids and before the navigation flag.
            var originalData = stream.ReadBoolean();
            var navigation = stream.ReadBoolean();
            var identification = stream.ReadBoolean();
            var driverIdentification = stream.ReadBoolean();
            var tripStarted = stream.ReadBoolean();
            var sensorValueDefinitions = stream.ReadCollection(_sensorValuesReader.ReadSensorValueDefinition);

            return new UnitOnlineDataRequest(ids, originalData, navigation, identification, driverIdentification, tripStarted, sensorValueDefinitions);
        }

        private UnitOnlineDataResponse ReadUnitOnlineDataResponseV1(DeserializationStream stream)
        {
            var result = stream.ReadBoolean();
            var errorText = stream.ReadString();
            // The data list is read with ReadNullableCollection, unlike the request id lists,
            // which use ReadCollection.
            var data = stream.ReadNullableCollection(ReadUnitOnlineDataDtoV1);

            return new UnitOnlineDataResponse(result, data, errorText);
        }

        private UnitOnlineDataResponse ReadUnitOnlineDataResponseV2(DeserializationStream stream)
        {
            var result = stream.ReadBoolean();
            var errorText = stream.ReadString();
            var data = stream.ReadNullableCollection(ReadUnitOnlineDataDtoV2);

            return new UnitOnlineDataResponse(result, data, errorText);
        }

        /// <summary>
        /// Version 1 records have no device id, so null fills that constructor argument. The
        /// remaining fields follow the same sequence as the version 2 and terminal records, so a
        /// change here must keep that order.
        /// </summary>
        private UnitOnlineDataDto ReadUnitOnlineDataDtoV1(DeserializationStream stream)
        {
            var unitId = stream.ReadInt32();
            var lastUpdatedStatusTime = stream.ReadNullable(stream.ReadDateTime);
            var lastUpdatedStatusOnServerTime = stream.ReadNullable(stream.ReadDateTime);
            var navigation = stream.ReadNullable(stream.ReadNavigation);
            var tripStarted = stream.ReadNullable(stream.ReadBoolean);
            var lastCorrectNavigation = stream.ReadNullable(stream.ReadNavigation);
            // This string is read right after the nullable lastCorrectNavigation and goes into its
            // own constructor argument. Every version of the record carries both.
            var serializedLastCorrectNavigation = stream.ReadString();
            // Driver data is an optional nested record read with ReadUnitOnlineDataDriverDtoV1,
            // the same reader the version 2 and terminal records use.
            var driverData = stream.ReadNullableClass(ReadUnitOnlineDataDriverDtoV1);
            var lastKnownRfidLabelTime = stream.ReadNullable(stream.ReadDateTime);
            var lastKnownRfidReaderNumber = stream.ReadNullable(stream.ReadInt32);
            // Sensor values go through SensorValuesReader.Read, while the request readers use its
            // ReadSensorValueDefinition.
            var sensors = stream.ReadCollection(_sensorValuesReader.Read);

            return new UnitOnlineDataDto(unitId, null, lastUpdatedStatusTime, lastUpdatedStatusOnServerTime, navigation, tripStarted, lastCorrectNavigation, 
                serializedLastCorrectNavigation, driverData, lastKnownRfidLabelTime, lastKnownRfidReaderNumber, sensors);
        }

        private UnitOnlineDataDto ReadUnitOnlineDataDtoV2(DeserializationStream stream)
        {
            var unitId = stream.ReadInt32();
            // The device id added in version 2 sits between the unit id and the status times, and
            // it may be absent.
            var deviceId = stream.ReadNullable(stream.ReadDeviceId);
            var lastUpdatedStatusTime = stream.ReadNullable(stream.ReadDateTime);
            var lastUpdatedStatusOnServerTime = stream.ReadNullable(stream.ReadDateTime);
            var navigation = stream.ReadNullable(stream.ReadNavigation);
            var tripStarted = stream.ReadNullable(stream.ReadBoolean);
            var lastCorrectNavigation = stream.ReadNullable(stream.ReadNavigation);
            var serializedLastCorrectNavigation = stream.ReadString();
            var driverData = stream.ReadNullableClass(ReadUnitOnlineDataDriverDtoV1);
            var lastKnownRfidLabelTime = stream.ReadNullable(stream.ReadDateTime);
            var lastKnownRfidReaderNumber = stream.ReadNullable(stream.ReadInt32);
            var sensors = stream.ReadCollection(_sensorValuesReader.Read);

            return new UnitOnlineDataDto(unitId, deviceId, lastUpdatedStatusTime, lastUpdatedStatusOnServerTime, navigation, tripStarted, lastCorrectNavigation,
                serializedLastCorrectNavigation, driverData, lastKnownRfidLabelTime, lastKnownRfidReaderNumber, sensors);
        }

        /// <summary>
        /// Reads the admin flag and then four strings, passing them to the constructor in the order
        /// read.
        /// </summary>
        private UnitOnlineDataDriverDto ReadUnitOnlineDataDriverDtoV1(DeserializationStream stream)
        {
            var isAdmin = stream.ReadBoolean();
            var tabel = stream.ReadString();
            var personalCode = stream.ReadString();
            var cardNumber = stream.ReadString();
            var accountName = stream.ReadString();

            return new UnitOnlineDataDriverDto(isAdmin, tabel, personalCode, cardNumber, accountName);
        }

        /// <summary>
        /// Same layout as a version 2 unit request, including the originalData flag, but it builds
        /// a TerminalOnlineDataRequest.
        /// </summary>
        private TerminalOnlineDataRequest ReadTerminalOnlineDataRequestV1(DeserializationStream stream)
        {
            var ids = stream.ReadCollection(stream.ReadInt32);
            var originalData = stream.ReadBoolean();
            var navigation = stream.ReadBoolean();
            var identification = stream.ReadBoolean();
            var driverIdentification = stream.ReadBoolean();
            var tripStarted = stream.ReadBoolean();
            var sensorValueDefinitions = stream.ReadCollection(_sensorValuesReader.ReadSensorValueDefinition);

            return new TerminalOnlineDataRequest(ids, originalData, navigation, identification, driverIdentification, tripStarted, sensorValueDefinitions);
        }

        /// <summary>
        /// Result and error text precede the data list, whose elements use the terminal record
        /// layout. As with the unit responses, the constructor takes the data before the error
        /// text.
        /// </summary>
        private TerminalOnlineDataResponse ReadTerminalOnlineDataResponseV1(DeserializationStream stream)
        {
            var result = stream.ReadBoolean();
            var errorText = stream.ReadString();
            var data = stream.ReadNullableCollection(ReadTerminalOnlineDataDtoV1);
            
            return new TerminalOnlineDataResponse(result, data, errorText);
        }
        /// <summary>
        /// Same field sequence as ReadUnitOnlineDataDtoV2. The first Int32 goes into the unitId
        /// argument here too.
        /// </summary>
        private TerminalOnlineDataDto ReadTerminalOnlineDataDtoV1(DeserializationStream stream)
        {
            var unitId = stream.ReadInt32();
            var deviceId = stream.ReadNullable(stream.ReadDeviceId);
            var lastUpdatedStatusTime = stream.ReadNullable(stream.ReadDateTime);
            var lastUpdatedStatusOnServerTime = stream.ReadNullable(stream.ReadDateTime);
            var navigation = stream.ReadNullable(stream.ReadNavigation);
            var tripStarted = stream.ReadNullable(stream.ReadBoolean);
            var lastCorrectNavigation = stream.ReadNullable(stream.ReadNavigation);
            var serializedLastCorrectNavigation = stream.ReadString();
            var driverData = stream.ReadNullableClass(ReadUnitOnlineDataDriverDtoV1);
            var lastKnownRfidLabelTime = stream.ReadNullable(stream.ReadDateTime);
            var lastKnownRfidReaderNumber = stream.ReadNullable(stream.ReadInt32);
            var sensors = stream.ReadCollection(_sensorValuesReader.Read);

            return new TerminalOnlineDataDto(unitId, deviceId, lastUpdatedStatusTime, lastUpdatedStatusOnServerTime, navigation, tripStarted, lastCorrectNavigation,
                serializedLastCorrectNavigation, driverData, lastKnownRfidLabelTime, lastKnownRfidReaderNumber, sensors);
        }
    }
}
