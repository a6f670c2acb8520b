/*
 * Turns versioned binary payloads from a DeserializationStream into device, configuration-task,
 * notification, mileage and request objects. Each explicit ICustomReader<T>.Read first reads an
 * Int32 version and picks the private VN reader for that layout, or throws SerializationException
 * when no branch matches. Single objects go through ReadNullableClass and arrays through
 * ReadNullableArray, both given the same per-item reader. The per-item readers only pull fields in
 * a fixed order and share no state, so the instance can serve any number of reads. The wire format
 * is the order of the reads, and the matching writer must emit fields in exactly that order.
 */
using System;
using System.Runtime.Serialization;
using Scout.Infrastructure.Devices;
using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.Configurator.Serialization
{
    /// <summary>
    /// Implements ICustomReader&lt;T&gt; once per supported type, so the serialization
    /// infrastructure can find a reader by requested type. Every Read is an explicit interface
    /// implementation, so it can be called only through an ICustomReader&lt;T&gt; reference and not
    /// on the class directly. The class holds no fields.
    /// </summary>
    public class TerminalConfigurationReader : 
        ICustomReader<DeviceInfo[]>,
        ICustomReader<DeviceInfoEx[]>,
        ICustomReader<ConfigurationTask>,
        ICustomReader<ConfigurationTask[]>,
        ICustomReader<ConfigurationTaskState>,
        ICustomReader<ConfigurationTaskState[]>,
        ICustomReader<DeviceConfiguration>,
        ICustomReader<DeviceConfiguration[]>,
        ICustomReader<DeviceConfigurationTaskRequest>,
        ICustomReader<DeviceConfigurationTasksRequest>,
        ICustomReader<DeviceConfigurationTasksResponse>,
        ICustomReader<DeviceNotification>,
        ICustomReader<DeviceNotification[]>,
        ICustomReader<DeviceRequest>,
        ICustomReader<DevicesRequest>,
        ICustomReader<DeviceState>,
        ICustomReader<DeviceState[]>,
        ICustomReader<TasksRequest>,
        ICustomReader<TaskRequest>,
        ICustomReader<TerminalMileageRequest>,
        ICustomReader<GetTerminalMileageResponse>,
        ICustomReader<StatisticTasks>,
        ICustomReader<DeviceInfoLight[]>,
        ICustomReader<TerminalRequest>,
        ICustomReader<SmsCommandTask[]>,
        ICustomReader<DeviceSmsRequest>,
        ICustomReader<ConfigurationTaskInfo[]>,
        ICustomReader<DevicesWhiteListRequest>
    {
        /// <summary>
        /// Reads a DeviceInfo array. The version Int32 comes before, and outside, the
        /// nullable-array wrapper, so it must be present even when the array itself is null.
        /// </summary>
        DeviceInfo[] ICustomReader<DeviceInfo[]>.Read(DeserializationStream stream)
        {
            // версия сериализации
            var version = stream.ReadInt32();

            // Version 1 is the only layout here. Each element is read by ReadDeviceInfoV1 through
            // the stream's nullable-array helper.
            if (version == 1)
                return stream.ReadNullableArray(this.ReadDeviceInfoV1);
            
            // Any other version, for example 0 or 2, stops deserialization here instead of reading
            // the bytes with a guessed layout.
            throw new SerializationException("Unknown version for DeviceInfo[]");
        }

        /// <summary>
        /// C# object initializers run their assignments top to bottom, so the order of these lines
        /// is the byte order on the wire. Swapping two lines, even two strings, shifts every later
        /// field. ProtocolCode is the only Int32 and IsConfigurable the only Boolean, and both sit
        /// between string fields.
        /// </summary>
        private DeviceInfo ReadDeviceInfoV1(DeserializationStream stream)
        {
            return new DeviceInfo
            {
                SerialId = stream.ReadString(),
                SimNumber = stream.ReadString(),
                ProtocolCode = stream.ReadInt32(),
                Firm = stream.ReadString(),
                GosNumber = stream.ReadString(),
                LastConnectDateTime = stream.ReadDateTime(),
                IsConfigurable = stream.ReadBoolean(),
                FirmwareVersion = stream.ReadString()
            };
        }


        /// <summary>
        /// Reads DeviceInfoEx arrays in two layouts. One version header covers the whole array, so
        /// every element in one payload uses the same layout.
        /// </summary>
        DeviceInfoEx[] ICustomReader<DeviceInfoEx[]>.Read(DeserializationStream stream)
        {
			// версия сериализации
            var version = stream.ReadInt32();
            // Version 1 elements do not carry TerminalId, so that property keeps its default after
            // reading.
            if (version == 1)
                return stream.ReadNullableArray(this.ReadDeviceInfoExV1);

            // Version 2 differs from version 1 by a single Int32. For a payload starting with 2,
            // each element reads the nullable DeviceType, then TerminalId, then continues exactly
            // as version 1 from SerialId onward.
            if(version == 2)
                return stream.ReadNullableArray(this.ReadDeviceInfoExV2);

            // Versions other than 1 and 2 end here. Adding a version 3 means a new branch above
            // this throw plus a new element reader.
            throw new SerializationException("Unknown version for DeviceInfoEx[]");
        }

        /// <summary>
        /// DeviceType and CompanyId are optional values read through ReadNullable, so each carries
        /// its own presence marker. Nodes is a nested nullable array whose elements are read by
        /// ReadDeviceNode. Any change here must be mirrored in ReadDeviceInfoExV2, which repeats
        /// the layout.
        /// </summary>
        private DeviceInfoEx ReadDeviceInfoExV1(DeserializationStream stream)
        {
            return new DeviceInfoEx
            {
                DeviceType = stream.ReadNullable(stream.ReadByte),
                SerialId = stream.ReadString(),
                SimNumber = stream.ReadString(),
                ProtocolCode = stream.ReadInt32(),
                Firm = stream.ReadString(),
                CompanyId = stream.ReadNullable(stream.ReadInt32),
                GosNumber = stream.ReadString(),
                LastConnectDateTime = stream.ReadDateTime(),
                IsConfigurable = stream.ReadBoolean(),
                FirmwareVersion = stream.ReadString(),
                Nodes = stream.ReadNullableArray(this.ReadDeviceNode)
            };
        }
        /// <summary>
        /// Same field sequence as ReadDeviceInfoExV1, with TerminalId inserted right after
        /// DeviceType. Inserting it anywhere else would misalign every later field for version 2
        /// payloads.
        /// </summary>
        private DeviceInfoEx ReadDeviceInfoExV2(DeserializationStream stream)
        {
            return new DeviceInfoEx
            {
                DeviceType = stream.ReadNullable(stream.ReadByte),
                TerminalId = stream.ReadInt32(),
                SerialId = stream.ReadString(),
                SimNumber = stream.ReadString(),
                ProtocolCode = stream.ReadInt32(),
                Firm = stream.ReadString(),
                CompanyId = stream.ReadNullable(stream.ReadInt32),
                GosNumber = stream.ReadString(),
                LastConnectDateTime = stream.ReadDateTime(),
                IsConfigurable = stream.ReadBoolean(),
                FirmwareVersion = stream.ReadString(),
                Nodes = stream.ReadNullableArray(this.ReadDeviceNode)
            };
        }

        /// <summary>
        /// Node elements have no version header of their own, so their layout is tied to the
        /// enclosing DeviceInfoEx version. After SerialId come six single bytes, so each version
        /// field here is limited to 0 through 255.
        /// </summary>
        private Node ReadDeviceNode(DeserializationStream stream)
        {
            return new Node
            {
                SerialId = stream.ReadString(),
                NetNumber = stream.ReadByte(),
                DeviceType = stream.ReadByte(),
                HardwareVersion = stream.ReadByte(),
                BootloaderVersion = stream.ReadByte(),
                FirmwareVersion = stream.ReadByte(),
                BuildNumber = stream.ReadByte()
            };
        }

        /// <summary>
        /// Reads one ConfigurationTask that may be null. It shares ReadConfigurationTaskV1 with the
        /// array reader below, so the element layout is the same in both forms.
        /// </summary>
        ConfigurationTask ICustomReader<ConfigurationTask>.Read(DeserializationStream stream)
        {
            // версия сериализации
            int version = stream.ReadInt32();

            // For version 1 the nullable-class wrapper decides, from the stream, whether to call
            // the element reader at all.
            if (version == 1)
                return stream.ReadNullableClass(this.ReadConfigurationTaskV1);

            throw new SerializationException("Unknown version for ConfigurationTask");
        }

        /// <summary>
        /// Array form of ConfigurationTask. It still has a single version Int32 in front of the
        /// whole array, not one per element.
        /// </summary>
        ConfigurationTask[] ICustomReader<ConfigurationTask[]>.Read(DeserializationStream stream)
        {
            // версия сериализации
            int version = stream.ReadInt32();

            if (version == 1)
                return stream.ReadNullableArray(this.ReadConfigurationTaskV1);

            throw new SerializationException("Unknown version for ConfigurationTask[]");
        }

        /// <summary>
        /// TaskSignature and TaskData are raw byte arrays passed through unchanged. DeviceId is
        /// read with ReadDeviceId. DeviceType is an optional byte read last, through a lambda
        /// instead of a method group, which reads the same way.
        /// </summary>
        private ConfigurationTask ReadConfigurationTaskV1(DeserializationStream stream)
        {
            return new ConfigurationTask
            {
                TaskId = stream.ReadGuid(),
                DeviceId = stream.ReadDeviceId(),
                TaskSignature = stream.ReadByteArray(),
                TaskData = stream.ReadByteArray(),
                TimestampUtc = stream.ReadDateTime(),
                IsFinished = stream.ReadBoolean(),
                DeviceType = stream.ReadNullable(s => s.ReadByte())
            };
        }

        /// <summary>
        /// Reads one ConfigurationTaskState that may be null. Only version 1 is accepted.
        /// </summary>
        ConfigurationTaskState ICustomReader<ConfigurationTaskState>.Read(DeserializationStream stream)
        {
            // версия сериализации
            int version = stream.ReadInt32();

            if (version == 1)
                return stream.ReadNullableClass(this.ReadConfigurationTaskStateV1);

            throw new SerializationException("Unknown version for ConfigurationTaskState");
        }

        /// <summary>
        /// Array form that reuses ReadConfigurationTaskStateV1 for every element after one version
        /// header.
        /// </summary>
        ConfigurationTaskState[] ICustomReader<ConfigurationTaskState[]>.Read(DeserializationStream stream)
        {
            // версия сериализации
            int version = stream.ReadInt32();

            if (version == 1)
                return stream.ReadNullableArray(this.ReadConfigurationTaskStateV1);

            throw new SerializationException("Unknown version for ConfigurationTaskState[]");
        }

        /// <summary>
        /// TimestampUtc goes through DateTime.SpecifyKind, which changes only the Kind flag to Utc
        /// and keeps the ticks as read. A value read as 10:00 with Kind Unspecified becomes 10:00
        /// Utc, not a shifted time. The other readers in this class store ReadDateTime results
        /// without this step.
        /// </summary>
        private ConfigurationTaskState ReadConfigurationTaskStateV1(DeserializationStream stream)
        {
            return new ConfigurationTaskState
            {
                TaskId = stream.ReadGuid(),
                State = stream.ReadByteArray(),
                IsTaskCompleted = stream.ReadBoolean(),
                Comment = stream.ReadString(),
                TimestampUtc = DateTime.SpecifyKind(stream.ReadDateTime(), DateTimeKind.Utc),
                CreatorLogin = stream.ReadString()
            };
        }

        /// <summary>
        /// Reads one DeviceConfiguration that may be null. Only version 1 is accepted.
        /// </summary>
        DeviceConfiguration ICustomReader<DeviceConfiguration>.Read(DeserializationStream stream)
        {
            // версия сериализации
            int version = stream.ReadInt32();

            if (version == 1)
                return stream.ReadNullableClass(this.ReadDeviceConfigurationV1);

            throw new SerializationException("Unknown version for DeviceConfiguration");
        }

        /// <summary>
        /// Array form built from ReadDeviceConfigurationV1 after a single version header.
        /// </summary>
        DeviceConfiguration[] ICustomReader<DeviceConfiguration[]>.Read(DeserializationStream stream)
        {
            // версия сериализации
            int version = stream.ReadInt32();

            if (version == 1)
                return stream.ReadNullableArray(this.ReadDeviceConfigurationV1);

            throw new SerializationException("Unknown version for DeviceConfiguration[]");
        }

        /// <summary>
        /// The configuration body stays an opaque byte array. Only DeviceId and TimestampUtc are
        /// decoded.
        /// </summary>
        private DeviceConfiguration ReadDeviceConfigurationV1(DeserializationStream stream)
        {
            return new DeviceConfiguration
            {
                DeviceId = stream.ReadDeviceId(),
                BinaryConfiguration = stream.ReadByteArray(),
                TimestampUtc = stream.ReadDateTime()
            };
        }

        /// <summary>
        /// Reads one DeviceConfigurationTaskRequest that may be null. Its element reader is also
        /// used for each item of DeviceConfigurationTasksRequest.Tasks.
        /// </summary>
        DeviceConfigurationTaskRequest ICustomReader<DeviceConfigurationTaskRequest>.Read(DeserializationStream stream)
        {
            // версия сериализации
            int version = stream.ReadInt32();

            if (version == 1)
                return stream.ReadNullableClass(this.ReadDeviceConfigurationTaskRequestV1);

            throw new SerializationException("Unknown version for DeviceConfiguration");
        }

        /// <summary>
        /// TaskType is a single byte cast to ConfigurationTaskType. A C# enum cast keeps any byte
        /// value, so a number with no named member still produces a request.
        /// </summary>
        private DeviceConfigurationTaskRequest ReadDeviceConfigurationTaskRequestV1(DeserializationStream stream)
        {
            return new DeviceConfigurationTaskRequest
            {
                DeviceId = stream.ReadDeviceId(),
                SignatureData = stream.ReadByteArray(),
                TaskData = stream.ReadByteArray(),
                TaskType = (ConfigurationTaskType)stream.ReadByte()
            };
        }

        /// <summary>
        /// Reads the batch request that wraps many task requests. Its version header covers the
        /// whole batch.
        /// </summary>
        DeviceConfigurationTasksRequest ICustomReader<DeviceConfigurationTasksRequest>.Read(DeserializationStream stream)
        {
            // версия сериализации
            int version = stream.ReadInt32();

            if (version == 1)
                return stream.ReadNullableClass(this.ReadDeviceConfigurationTasksRequestV1);

            throw new SerializationException("Unknown version for DeviceConfigurationTasksRequest");
        }

        /// <summary>
        /// The inner Tasks elements are read with ReadDeviceConfigurationTaskRequestV1 directly, so
        /// they carry no version Int32 of their own. Their layout is fixed to version 1 whatever
        /// the outer version says.
        /// </summary>
        private DeviceConfigurationTasksRequest ReadDeviceConfigurationTasksRequestV1(DeserializationStream stream)
        {
            return new DeviceConfigurationTasksRequest
            {
                Tasks = stream.ReadNullableArray(this.ReadDeviceConfigurationTaskRequestV1)
            };
        }

        /// <summary>
        /// Reads the response holding the identifiers of created tasks. Only version 1 is accepted.
        /// </summary>
        DeviceConfigurationTasksResponse ICustomReader<DeviceConfigurationTasksResponse>.Read(DeserializationStream stream)
        {
            // версия сериализации
            int version = stream.ReadInt32();

            if (version == 1)
                return stream.ReadNullableClass(this.ReadDeviceConfigurationTasksResponseV1);

            throw new SerializationException("Unknown version for DeviceConfigurationTasksResponse");
        }

        /// <summary>
        /// TaskIds uses ReadArray rather than ReadNullableArray, so this array is read differently
        /// from the nullable arrays elsewhere in this class. The writer must match that form.
        /// </summary>
        private DeviceConfigurationTasksResponse ReadDeviceConfigurationTasksResponseV1(DeserializationStream stream)
        {
            return new DeviceConfigurationTasksResponse
            {
                TaskIds = stream.ReadArray(stream.ReadGuid)
            };
        }

        /// <summary>
        /// Reads one DeviceNotification that may be null. Only version 1 is accepted.
        /// </summary>
        DeviceNotification ICustomReader<DeviceNotification>.Read(DeserializationStream stream)
        {
            // версия сериализации
            int version = stream.ReadInt32();

            if (version == 1)
                return stream.ReadNullableClass(this.ReadDeviceNotificationV1);

            throw new SerializationException("Unknown version for DeviceNotification");
        }

        /// <summary>
        /// Array form of DeviceNotification with one version header for all elements.
        /// </summary>
        DeviceNotification[] ICustomReader<DeviceNotification[]>.Read(DeserializationStream stream)
        {
            // версия сериализации
            int version = stream.ReadInt32();

            if (version == 1)
                return stream.ReadNullableArray(this.ReadDeviceNotificationV1);

            throw new SerializationException("Unknown version for DeviceNotification[]");
        }

        /// <summary>
        /// The notification payload is kept as bytes. Only the device identifier is decoded.
        /// </summary>
        private DeviceNotification ReadDeviceNotificationV1(DeserializationStream stream)
        {
            return new DeviceNotification
            {
                DeviceId = stream.ReadDeviceId(),
                Notification = stream.ReadByteArray()
            };
        }

        /// <summary>
        /// Reads a request for a single device, tagged with a session string. Only version 1 is
        /// accepted.
        /// </summary>
        DeviceRequest ICustomReader<DeviceRequest>.Read(DeserializationStream stream)
        {
// версия сериализации
            int version = stream.ReadInt32();

            if (version == 1)
                return stream.ReadNullableClass(this.ReadDeviceRequestV1);

            throw new SerializationException("Unknown version for DevicesRequest");
        }

        /// <summary>
        /// Two fields in order: the device identifier, then SessionId.
        /// </summary>
        private DeviceRequest ReadDeviceRequestV1(DeserializationStream stream)
        {
            return new DeviceRequest
            {
                DeviceId = stream.ReadDeviceId(),
                SessionId = stream.ReadString()
            };
        }

        /// <summary>
        /// Reads a request for several devices. Only version 1 is accepted.
        /// </summary>
        DevicesRequest ICustomReader<DevicesRequest>.Read(DeserializationStream stream)
        {
            // версия сериализации
            int version = stream.ReadInt32();

            if (version == 1)
                return stream.ReadNullableClass(this.ReadDevicesRequestV1);

            throw new SerializationException("Unknown version for DevicesRequest");
        }

        /// <summary>
        /// DeviceIds is read with ReadArray, taking ReadDeviceId per item. ChangeDate and SessionId
        /// follow the array, so the array's length must be read correctly before they can line up.
        /// </summary>
        private DevicesRequest ReadDevicesRequestV1(DeserializationStream stream)
        {
            return new DevicesRequest
            {
                DeviceIds = stream.ReadArray(stream.ReadDeviceId),
                ChangeDate = stream.ReadDateTime(),
                SessionId = stream.ReadString()
            };
        }

        /// <summary>
        /// Reads one DeviceState that may be null. Only version 1 is accepted.
        /// </summary>
        DeviceState ICustomReader<DeviceState>.Read(DeserializationStream stream)
        {
            // версия сериализации
            int version = stream.ReadInt32();

            if (version == 1)
                return stream.ReadNullableClass(this.ReadDeviceStateV1);

            throw new SerializationException("Unknown version for DeviceState");
        }

        /// <summary>
        /// Array form of DeviceState sharing ReadDeviceStateV1.
        /// </summary>
        DeviceState[] ICustomReader<DeviceState[]>.Read(DeserializationStream stream)
        {
            // версия сериализации
            int version = stream.ReadInt32();

            if (version == 1)
                return stream.ReadNullableArray(this.ReadDeviceStateV1);

            throw new SerializationException("Unknown version for DeviceState[]");
        }

        /// <summary>
        /// WorkMode is stored as a raw byte with no cast. TimestampUtc is taken as read, without
        /// the Kind adjustment used for ConfigurationTaskState.
        /// </summary>
        private DeviceState ReadDeviceStateV1(DeserializationStream stream)
        {
            return new DeviceState
            {
                DeviceId = stream.ReadDeviceId(),
                IsConnected = stream.ReadBoolean(),
                WorkMode = stream.ReadByte(),
                TimestampUtc = stream.ReadDateTime()
            };
        }

        /// <summary>
        /// Reads a request naming several tasks. Only version 1 is accepted.
        /// </summary>
        TasksRequest ICustomReader<TasksRequest>.Read(DeserializationStream stream)
        {
            // версия сериализации
            int version = stream.ReadInt32();

            if (version == 1)
                return stream.ReadNullableClass(this.ReadTasksRequestV1);

            throw new SerializationException("Unknown version for TasksRequest");
        }

        /// <summary>
        /// Same shape as DevicesRequest, but with Guid task identifiers in place of device
        /// identifiers: the array, then ChangeDate, then SessionId.
        /// </summary>
        private TasksRequest ReadTasksRequestV1(DeserializationStream stream)
        {
            return new TasksRequest
            {
                TaskIds = stream.ReadArray(stream.ReadGuid),
                ChangeDate = stream.ReadDateTime(),
                SessionId = stream.ReadString()
            };
        }

        /// <summary>
        /// Reads a request for a single task. Only version 1 is accepted.
        /// </summary>
        TaskRequest ICustomReader<TaskRequest>.Read(DeserializationStream stream)
        {
            // версия сериализации
            int version = stream.ReadInt32();

            if (version == 1)
                return stream.ReadNullableClass(this.ReadTaskRequestV1);

            throw new SerializationException("Unknown version for TaskRequest");
        }

        /// <summary>
        /// A task Guid followed by the session string.
        /// </summary>
        private TaskRequest ReadTaskRequestV1(DeserializationStream stream)
        {
            return new TaskRequest
            {
                TaskId = stream.ReadGuid(),
                SessionId = stream.ReadString()
            };
        }

        /// <summary>
        /// Reads a mileage query for one device over a time range. Only version 1 is accepted.
        /// </summary>
        TerminalMileageRequest ICustomReader<TerminalMileageRequest>.Read(DeserializationStream stream)
        {
            // версия сериализации
            int version = stream.ReadInt32();

            if (version == 1)
                return stream.ReadNullableClass(this.ReadTerminalMileageRequestV1);

            throw new SerializationException("Unknown version for TerminalMileageRequest");
        }

        /// <summary>
        /// StartTime is read before EndTime. Swapping the two lines would silently reverse the
        /// range, since both are DateTime fields of the same size.
        /// </summary>
        private TerminalMileageRequest ReadTerminalMileageRequestV1(DeserializationStream stream)
        {
            return new TerminalMileageRequest
            {
                DeviceId = stream.ReadDeviceId(),

                StartTime = stream.ReadDateTime(),
                EndTime = stream.ReadDateTime()
            };
        }

        /// <summary>
        /// Reads the mileage answer. Only version 1 is accepted.
        /// </summary>
        GetTerminalMileageResponse ICustomReader<GetTerminalMileageResponse>.Read(DeserializationStream stream)
        {
            // версия сериализации
            int version = stream.ReadInt32();

            if (version == 1)
                return stream.ReadNullableClass(this.ReadTerminalMileageResponseV1);

            throw new SerializationException("Unknown version for GetTerminalMileageResponse");
        }

        /// <summary>
        /// Two doubles come first in the order shown. OdometrSensorNumber is an optional 16-bit
        /// value, so it stays null when the stream marks it absent.
        /// </summary>
        private GetTerminalMileageResponse ReadTerminalMileageResponseV1(DeserializationStream stream)
        {
            return new GetTerminalMileageResponse
            {
                OlapMilage = stream.ReadDouble(),
                SensorMilage = stream.ReadDouble(),
                OdometrSensorNumber = stream.ReadNullable(s => s.ReadUInt16())
            };
        }
        
        /// <summary>
        /// Reads task counters by state. Only version 1 is accepted.
        /// </summary>
        StatisticTasks ICustomReader<StatisticTasks>.Read(DeserializationStream stream)
        {
            // версия сериализации
            int version = stream.ReadInt32();

            if (version == 1)
                return stream.ReadNullableClass(this.ReadStatisticTasksV1);

            throw new SerializationException("Unknown version for StatisticTasks");
        }

        /// <summary>
        /// Five Int32 counts with no names on the wire. Their meaning comes only from position, so
        /// the writer must use this exact order: waiting, flashing, finished, unavailable, aborted.
        /// </summary>
        private StatisticTasks ReadStatisticTasksV1(DeserializationStream stream)
        {
            return new StatisticTasks
            {
                WaitingTaskCount = stream.ReadInt32(),
                FlashingTaskCount = stream.ReadInt32(),
                FinishedTaskCount = stream.ReadInt32(),
                UnavailableTaskCount = stream.ReadInt32(),
                AbortedTaskCount = stream.ReadInt32()
            };
        }

        /// <summary>
        /// Reads DeviceInfoLight arrays in two layouts under one version header for the whole
        /// array.
        /// </summary>
        DeviceInfoLight[] ICustomReader<DeviceInfoLight[]>.Read(DeserializationStream stream)
        {
			// версия сериализации
            var version = stream.ReadInt32();
            // Version 1 elements leave AssignedScopes unset.
            if (version == 1)
                return stream.ReadNullableArray(this.ReadDeviceInfoLightV1);

            // Version 2 elements carry the same fields as version 1 plus a trailing AssignedScopes
            // array.
            if (version == 2)
                return stream.ReadNullableArray(this.ReadDeviceInfoLightV2);

            throw new SerializationException("Unknown version for DeviceInfoLight[]");
        }

        /// <summary>
        /// ScopeFlag is one byte cast to DeviceInfoLight.ConfiguratorScopeFlag. ScopeId is an
        /// optional Int32 that follows it.
        /// </summary>
        private DeviceInfoLight ReadDeviceInfoLightV1(DeserializationStream stream)
        {
            return new DeviceInfoLight
            {
                TerminalId = stream.ReadInt32(),
                SerialId = stream.ReadString(),
                DeviceType = stream.ReadNullable(stream.ReadByte),
                FirmwareVersion = stream.ReadString(),
                IsCompanyAssigned = stream.ReadBoolean(),
                ScopeFlag = (DeviceInfoLight.ConfiguratorScopeFlag)stream.ReadByte(),
                ScopeId = stream.ReadNullable(stream.ReadInt32)
            };
        }

        /// <summary>
        /// Identical to ReadDeviceInfoLightV1 up to ScopeId. AssignedScopes is appended last, read
        /// by ReadArray with a lambda that reads one Int32 per item. Because it is last, version 1
        /// payloads differ from version 2 only by this tail.
        /// </summary>
        private DeviceInfoLight ReadDeviceInfoLightV2(DeserializationStream stream)
        {
            return new DeviceInfoLight
            {
                TerminalId = stream.ReadInt32(),
                SerialId = stream.ReadString(),
                DeviceType = stream.ReadNullable(stream.ReadByte),
                FirmwareVersion = stream.ReadString(),
                IsCompanyAssigned = stream.ReadBoolean(),
                ScopeFlag = (DeviceInfoLight.ConfiguratorScopeFlag)stream.ReadByte(),
                ScopeId = stream.ReadNullable(stream.ReadInt32),

                AssignedScopes = stream.ReadArray(() => stream.ReadInt32())
            };
        }

        /// <summary>
        /// Reads a request that identifies a terminal by serial string. Only version 1 is accepted.
        /// </summary>
        TerminalRequest ICustomReader<TerminalRequest>.Read(DeserializationStream stream)
        {
            // версия сериализации
            int version = stream.ReadInt32();

            if (version == 1)
                return stream.ReadNullableClass(this.ReadTerminalRequestV1);

            throw new SerializationException("Unknown version for TerminalRequest");
        }

        /// <summary>
        /// Three strings in a fixed order: SerialId, AutoAddCompanyName, SessionId. Since all three
        /// have the same type, a reorder would still parse but put values in the wrong properties.
        /// </summary>
        private TerminalRequest ReadTerminalRequestV1(DeserializationStream stream)
        {
            return new TerminalRequest
            {
                SerialId = stream.ReadString(),
                AutoAddCompanyName = stream.ReadString(),
                SessionId = stream.ReadString()
            };
        }

        /// <summary>
        /// Reads SMS command task arrays. Only version 1 is accepted.
        /// </summary>
        SmsCommandTask[] ICustomReader<SmsCommandTask[]>.Read(DeserializationStream stream)
        {
            // версия сериализации
            int version = stream.ReadInt32();

            if (version == 1)
                return stream.ReadNullableArray(this.ReadSmsCommandTaskV1);
            
            throw new SerializationException("Unknown version for SmsCommandTask[]");
        }

        /// <summary>
        /// ConfigurationState is a byte cast to the enum. Answers is an array of strings read
        /// between ConfigurationState and TryCount. TryCount is a single byte, so it holds 0
        /// through 255.
        /// </summary>
        private SmsCommandTask ReadSmsCommandTaskV1(DeserializationStream stream)
        {
            return new SmsCommandTask
            {
                Id = stream.ReadGuid(),
                CommandText = stream.ReadString(),
                CreatedDate = stream.ReadDateTime(),
                Comment = stream.ReadString(),
                CreatorLogin = stream.ReadString(),
                CreatorAccountId = stream.ReadInt32(),
                LastChangedUtc = stream.ReadDateTime(),
                ConfigurationState = (ConfigurationState)stream.ReadByte(),
                Answers = stream.ReadArray(this.ReadAnswer),
                TryCount = stream.ReadByte()
            };
        }

        /// <summary>
        /// Adapts ReadString to a reader that takes the stream, so ReadArray can read each answer
        /// as one string.
        /// </summary>
        private string ReadAnswer(DeserializationStream stream)
        {
            return stream.ReadString();
        }

        /// <summary>
        /// Reads an SMS text request for one device. Only version 1 is accepted.
        /// </summary>
        DeviceSmsRequest ICustomReader<DeviceSmsRequest>.Read(DeserializationStream stream)
        {
            // версия сериализации
            int version = stream.ReadInt32();

            if (version == 1)
                return stream.ReadNullableClass(this.ReadDeviceSmsRequestV1);

            throw new SerializationException("Unknown version for DevicesRequest");
        }

        /// <summary>
        /// The device identifier, then the message text.
        /// </summary>
        private DeviceSmsRequest ReadDeviceSmsRequestV1(DeserializationStream stream)
        {
            return new DeviceSmsRequest
            {
                DeviceId = stream.ReadDeviceId(),
                Text = stream.ReadString()
            };
        }

        /// <summary>
        /// Reads ConfigurationTaskInfo arrays. Only version 1 is accepted.
        /// </summary>
        ConfigurationTaskInfo[] ICustomReader<ConfigurationTaskInfo[]>.Read(DeserializationStream stream)
        {
            // версия сериализации
            int version = stream.ReadInt32();

            if (version == 1)
                return stream.ReadNullableArray(this.ReadConfigurationTaskInfoV1);

            throw new SerializationException("Unknown version for ConfigurationTaskInfo[]");
        }

        /// <summary>
        /// The nested TaskState has no version or presence marker of its own. Its four fields are
        /// read inline straight after CreatorLogin, so every element always gets a non-null State.
        /// Inside it, a byte, an Int32, a double and a byte-backed enum follow in that order.
        /// </summary>
        private ConfigurationTaskInfo ReadConfigurationTaskInfoV1(DeserializationStream stream)
        {
            return new ConfigurationTaskInfo
            {
                TaskId = stream.ReadGuid(),
                IsTaskCompleted = stream.ReadBoolean(),
                Comment = stream.ReadString(),
                CreatedDateUtc = stream.ReadDateTime(),
                LastChangedUtc = stream.ReadDateTime(),
                CreatorAccountId = stream.ReadInt32(),
                CreatorLogin = stream.ReadString(),
                State = new TaskState
                {
                    TryCount = stream.ReadByte(),
                    LastFrameNumber = stream.ReadInt32(),
                    ProcessState = stream.ReadDouble(),
                    ConfigurationState = (ConfigurationState)stream.ReadByte()
                }
            };
        }

        /// <summary>
        /// Reads a batch of white-list entries. Only version 1 is accepted.
        /// </summary>
        DevicesWhiteListRequest ICustomReader<DevicesWhiteListRequest>.Read(DeserializationStream stream)
        {
            // версия сериализации
            var version = stream.ReadInt32();

            if (version == 1)
                return stream.ReadNullableClass(this.ReadDevicesWhiteListRequestV1);

            throw new SerializationException("Unknown version for DevicesWhiteListRequest");
        }

        /// <summary>
        /// The entries are stored in a property named Tasks. Each element is read by
        /// ReadDeviceWhiteListRequestV1 with no per-element version header.
        /// </summary>
        private DevicesWhiteListRequest ReadDevicesWhiteListRequestV1(DeserializationStream stream)
        {
            return new DevicesWhiteListRequest
            {
                Tasks = stream.ReadNullableArray(this.ReadDeviceWhiteListRequestV1)
            };
        }

        /// <summary>
        /// One white-list entry: the device identifier, then its data as raw bytes.
        /// </summary>
        private DeviceWhiteListRequest ReadDeviceWhiteListRequestV1(DeserializationStream stream)
        {
            return new DeviceWhiteListRequest
            {
                DeviceId = stream.ReadDeviceId(),
                TaskData = stream.ReadByteArray()
            };
        }
    }
}
