/*
 * Turns configurator requests, responses and device records into binary form on a
 * SerializationStream. Each public Write overload serves one ICustomWriter<T> interface: it writes
 * that type's version number first, then hands the payload to a per-item writer through the
 * stream's WriteNullableClass, WriteNullableArray or WriteArray helpers. The per-item writers emit
 * fields one after another with no names or delimiters, so the field order in each method is the
 * layout a reader must follow. The class holds no instance state; only the static version
 * constants are shared.
 */
using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.Configurator.Serialization
{
    public class TerminalConfigurationWriter :
        ICustomWriter<DeviceInfo[]>,
        ICustomWriter<DeviceInfoEx[]>,
        ICustomWriter<ConfigurationTask>,
        ICustomWriter<ConfigurationTask[]>,
        ICustomWriter<ConfigurationTaskState>,
        ICustomWriter<ConfigurationTaskState[]>,
        ICustomWriter<DeviceConfiguration>,
        ICustomWriter<DeviceConfiguration[]>,
        ICustomWriter<DeviceConfigurationTaskRequest>,
        ICustomWriter<DeviceConfigurationTasksRequest>,
        ICustomWriter<DeviceConfigurationTasksResponse>,
        ICustomWriter<DeviceNotification>,
        ICustomWriter<DeviceNotification[]>,
        ICustomWriter<DeviceRequest>,
        ICustomWriter<DevicesRequest>,
        ICustomWriter<DeviceState>,
        ICustomWriter<DeviceState[]>,
        ICustomWriter<TasksRequest>,
        ICustomWriter<TaskRequest>,
        ICustomWriter<TerminalMileageRequest>,
        ICustomWriter<GetTerminalMileageResponse>,
        ICustomWriter<StatisticTasks>,
        ICustomWriter<DeviceInfoLight[]>,
        ICustomWriter<TerminalRequest>,
        ICustomWriter<SmsCommandTask[]>,
        ICustomWriter<DeviceSmsRequest>,
        ICustomWriter<ConfigurationTaskInfo[]>,
        ICustomWriter<DevicesWhiteListRequest>
    {
        /// <summary>
        /// Each constant is the first value written by its type's public overloads, ahead of the
        /// payload. Where a type has both a single-object and an array overload, both write the
        /// same constant, so it marks the element layout rather than the container. DeviceInfoEx
        /// and DeviceInfoLight write 2 and the rest write 1. Changing the fields or their order in
        /// a per-item writer changes the layout that the matching constant stands for.
        /// </summary>
        private static readonly int DeviceInfoVersion = 1;
        private static readonly int DeviceInfoExVersion = 2;
        private static readonly int ConfigurationTaskVersion = 1;
        private static readonly int ConfigurationTaskStateVersion = 1;
        private static readonly int DeviceConfigurationVersion = 1;
        private static readonly int DeviceConfigurationTaskRequestVersion = 1;
        private static readonly int DeviceConfigurationTasksRequestVersion = 1;
        private static readonly int DeviceConfigurationTasksResponseVersion = 1;
        private static readonly int DeviceNotificationVersion = 1;
        private static readonly int DeviceRequestVersion = 1;
        private static readonly int DevicesRequestVersion = 1;
        private static readonly int DeviceStateVersion = 1;
        private static readonly int TasksRequestVersion = 1;
        private static readonly int TaskRequestVersion = 1;
        private static readonly int TerminalMileageRequestVersion = 1;
        private static readonly int GetTerminalMileageResponseVersion = 1;
        private static readonly int StatisticTasksVersion = 1;
        private static readonly int DeviceInfoLightVersion = 2;
        private static readonly int TerminalRequestVersion = 1;
        private static readonly int SmsCommandTaskVersion = 1;
        private static readonly int DeviceSmsRequestVersion = 1;
        private static readonly int ConfigurationTaskInfoVersion = 1;
        private static readonly int DevicesWhiteListRequestVersion = 1;

        /// <summary>
        /// Writes version 1 and then the array. The array goes to WriteNullableArray as passed, so
        /// how a null array is written is left to that helper.
        /// </summary>
        public void Write(SerializationStream stream, DeviceInfo[] data)
        {
            stream.Write(DeviceInfoVersion);
            stream.WriteNullableArray(data, this.WriteDeviceInfo);
        }

        /// <summary>
        /// Public, and it writes no version of its own: calling it directly yields only these eight
        /// fields in this fixed order, with no version prefix.
        /// </summary>
        public void WriteDeviceInfo(SerializationStream stream, DeviceInfo data)
        {
            stream.Write(data.SerialId);
            stream.Write(data.SimNumber);
            stream.Write(data.ProtocolCode);
            stream.Write(data.Firm);
            stream.Write(data.GosNumber);
            stream.Write(data.LastConnectDateTime);
            stream.Write(data.IsConfigurable);
            stream.Write(data.FirmwareVersion);
        }

        /// <summary>
        /// Uses version 2. Its element layout adds DeviceType, TerminalId, CompanyId and the node
        /// list to the DeviceInfo fields, so the two array types are not interchangeable on the
        /// wire.
        /// </summary>
        public void Write(SerializationStream stream, DeviceInfoEx[] data)
        {
            stream.Write(DeviceInfoExVersion);
            stream.WriteNullableArray(data, this.WriteDeviceInfoEx);
        }

        public void WriteDeviceInfoEx(SerializationStream stream, DeviceInfoEx data)
        {
            // DeviceType leads this record, whereas DeviceInfoLight writes TerminalId and SerialId
            // before it, so each writer's order must be matched on its own.
            stream.WriteNullable(data.DeviceType, stream.Write);
            stream.Write(data.TerminalId);
            stream.Write(data.SerialId);
            stream.Write(data.SimNumber);
            stream.Write(data.ProtocolCode);
            stream.Write(data.Firm);
            stream.WriteNullable(data.CompanyId, stream.Write);
            stream.Write(data.GosNumber);
            stream.Write(data.LastConnectDateTime);
            stream.Write(data.IsConfigurable);
            stream.Write(data.FirmwareVersion);
            // Nodes are nested inside each DeviceInfoEx record with no version of their own, so
            // WriteDeviceNode's field order falls under DeviceInfoExVersion.
            stream.WriteNullableArray(data.Nodes, WriteDeviceNode);
        }

        /// <summary>
        /// Seven fields per node in this order; public and version-less like WriteDeviceInfo.
        /// </summary>
        public void WriteDeviceNode(SerializationStream stream, Node data)
        {
            stream.Write(data.SerialId);
            stream.Write(data.NetNumber);
            stream.Write(data.DeviceType);
            stream.Write(data.HardwareVersion);
            stream.Write(data.BootloaderVersion);
            stream.Write(data.FirmwareVersion);
            stream.Write(data.BuildNumber);
        }

        /// <summary>
        /// The single-object and array forms share ConfigurationTaskVersion and the same per-item
        /// writer, so a task inside an array is laid out exactly like a standalone one after the
        /// version.
        /// </summary>
        public void Write(SerializationStream stream, ConfigurationTask data)
        {
            stream.Write(ConfigurationTaskVersion);
            stream.WriteNullableClass(data, this.WriteConfigurationTask);
        }

        public void Write(SerializationStream stream, ConfigurationTask[] data)
        {
            stream.Write(ConfigurationTaskVersion);
            stream.WriteNullableArray(data, this.WriteConfigurationTask);
        }

        private void WriteConfigurationTask(SerializationStream stream, ConfigurationTask data)
        {
            stream.Write(data.TaskId);
            stream.Write(data.DeviceId);
            stream.Write(data.TaskSignature);
            stream.Write(data.TaskData);
            stream.Write(data.TimestampUtc);
            stream.Write(data.IsFinished);
            // DeviceType is written last, after IsFinished, and goes through WriteNullable rather
            // than a plain Write.
            stream.WriteNullable(data.DeviceType, stream.Write);
        }

        public void Write(SerializationStream stream, ConfigurationTaskState data)
        {
            stream.Write(ConfigurationTaskStateVersion);
            stream.WriteNullableClass(data, this.WriteConfigurationTaskState);
        }

        public void Write(SerializationStream stream, ConfigurationTaskState[] data)
        {
            stream.Write(ConfigurationTaskStateVersion);
            stream.WriteNullableArray(data, this.WriteConfigurationTaskState);
        }

        private void WriteConfigurationTaskState(SerializationStream stream, ConfigurationTaskState data)
        {
            stream.Write(data.TaskId);
            stream.Write(data.State);
            stream.Write(data.IsTaskCompleted);
            stream.Write(data.Comment);
            stream.Write(data.TimestampUtc);
            stream.Write(data.CreatorLogin);
        }

        public void Write(SerializationStream stream, DeviceConfiguration data)
        {
            stream.Write(DeviceConfigurationVersion);
            stream.WriteNullableClass(data, this.WriteDeviceConfiguration);
        }

        public void Write(SerializationStream stream, DeviceConfiguration[] data)
        {
            stream.Write(DeviceConfigurationVersion);
            // A null array is replaced with an empty one before WriteNullableArray sees it, so
            // null and empty input produce identical output. DeviceNotification[] and
            // DeviceState[] get the same substitution. The DeviceInfo, DeviceInfoEx,
            // ConfigurationTask, ConfigurationTaskState, DeviceInfoLight, SmsCommandTask and
            // ConfigurationTaskInfo arrays do not.
            stream.WriteNullableArray(data ?? new DeviceConfiguration[0], this.WriteDeviceConfiguration);
        }

        private void WriteDeviceConfiguration(SerializationStream stream, DeviceConfiguration configuration)
        {
            stream.Write(configuration.DeviceId);
            stream.Write(configuration.BinaryConfiguration);
            stream.Write(configuration.TimestampUtc);
        }

        public void Write(SerializationStream stream, DeviceConfigurationTaskRequest data)
        {
            stream.Write(DeviceConfigurationTaskRequestVersion);
            stream.WriteNullableClass(data, this.WriteDeviceConfigurationTaskRequest);
        }

        private void WriteDeviceConfigurationTaskRequest(SerializationStream stream, DeviceConfigurationTaskRequest request)
        {
            stream.Write(request.DeviceId);
            stream.Write(request.SignatureData);
            stream.Write(request.TaskData);
            // The task type is cast to byte, so it takes one byte on the wire and must be read
            // back as a byte and cast to its type.
            stream.Write((byte)request.TaskType);
        }

        public void Write(SerializationStream stream, DeviceConfigurationTasksRequest data)
        {
            stream.Write(DeviceConfigurationTasksRequestVersion);
            stream.WriteNullableClass(data, this.WriteDeviceConfigurationTasksRequest);
        }

        private void WriteDeviceConfigurationTasksRequest(SerializationStream stream, DeviceConfigurationTasksRequest request)
        {
            // Each element goes through the same writer as the standalone
            // DeviceConfigurationTaskRequest overload but carries no version of its own; only the
            // outer DeviceConfigurationTasksRequestVersion precedes the list.
            stream.WriteNullableArray(request.Tasks, this.WriteDeviceConfigurationTaskRequest);
        }

        public void Write(SerializationStream stream, DeviceConfigurationTasksResponse data)
        {
            stream.Write(DeviceConfigurationTasksResponseVersion);
            stream.WriteNullableClass(data, this.WriteDeviceConfigurationTasksResponse);
        }

        private void WriteDeviceConfigurationTasksResponse(SerializationStream stream, DeviceConfigurationTasksResponse response)
        {
            // A null TaskIds becomes an empty Guid array, so null and no ids are written the same
            // way.
            stream.WriteArray(response.TaskIds ?? new System.Guid[0], stream.Write);
        }

        public void Write(SerializationStream stream, DeviceNotification data)
        {
            stream.Write(DeviceNotificationVersion);
            stream.WriteNullableClass(data, this.WriteDeviceNotification);
        }

        public void Write(SerializationStream stream, DeviceNotification[] data)
        {
            stream.Write(DeviceNotificationVersion);
            // Each element is just DeviceId followed by Notification.
            stream.WriteNullableArray(data ?? new DeviceNotification[0], this.WriteDeviceNotification);
        }

        private void WriteDeviceNotification(SerializationStream stream, DeviceNotification deviceNotification)
        {
            stream.Write(deviceNotification.DeviceId);
            stream.Write(deviceNotification.Notification);
        }

        public void Write(SerializationStream stream, DeviceRequest data)
        {
            stream.Write(DeviceRequestVersion);
            stream.WriteNullableClass(data, this.WriteDeviceRequest);
        }

        private void WriteDeviceRequest(SerializationStream stream, DeviceRequest deviceRequest)
        {
            stream.Write(deviceRequest.DeviceId);
            stream.Write(deviceRequest.SessionId);
        }

        public void Write(SerializationStream stream, DevicesRequest data)
        {
            stream.Write(DevicesRequestVersion);
            stream.WriteNullableClass(data, this.WriteDevicesRequest);
        }

        private void WriteDevicesRequest(SerializationStream stream, DevicesRequest devicesRequest)
        {
            // The same null-to-empty substitution is applied to DeviceIds, and the id list is
            // written before ChangeDate and SessionId.
            stream.WriteArray(devicesRequest.DeviceIds ?? new Scout.Infrastructure.Devices.DeviceId[0], stream.Write);
            stream.Write(devicesRequest.ChangeDate);
            stream.Write(devicesRequest.SessionId);
        }

        public void Write(SerializationStream stream, DeviceState data)
        {
            stream.Write(DeviceStateVersion);
            stream.WriteNullableClass(data, this.WriteDeviceState);
        }

        public void Write(SerializationStream stream, DeviceState[] data)
        {
            stream.Write(DeviceStateVersion);
            stream.WriteNullableArray(data ?? new DeviceState[0], this.WriteDeviceState);
        }

        private void WriteDeviceState(SerializationStream stream, DeviceState deviceState)
        {
            stream.Write(deviceState.DeviceId);
            stream.Write(deviceState.IsConnected);
            stream.Write(deviceState.WorkMode);
            stream.Write(deviceState.TimestampUtc);
        }

        public void Write(SerializationStream stream, TasksRequest data)
        {
            stream.Write(TasksRequestVersion);
            stream.WriteNullableClass(data, this.WriteTasksRequest);
        }

        /// <summary>
        /// Same shape as the DevicesRequest payload: the id list, then ChangeDate, then SessionId.
        /// </summary>
        private void WriteTasksRequest(SerializationStream stream, TasksRequest tasksRequest)
        {
            stream.WriteArray(tasksRequest.TaskIds, stream.Write);
            stream.Write(tasksRequest.ChangeDate);
            stream.Write(tasksRequest.SessionId);
        }

        public void Write(SerializationStream stream, TaskRequest data)
        {
            stream.Write(TaskRequestVersion);
            stream.WriteNullableClass(data, this.WriteTaskRequest);
        }

        /// <summary>
        /// TaskRequest and DeviceRequest both pair an id with SessionId, with the id first.
        /// </summary>
        private void WriteTaskRequest(SerializationStream stream, TaskRequest taskRequest)
        {
            stream.Write(taskRequest.TaskId);
            stream.Write(taskRequest.SessionId);
        }

        public void Write(SerializationStream stream, TerminalMileageRequest data)
        {
            stream.Write(TerminalMileageRequestVersion);
            stream.WriteNullableClass(data, this.WriteTerminalMileageRequest);
        }

        private void WriteTerminalMileageRequest(SerializationStream stream, TerminalMileageRequest taskRequest)
        {
            stream.Write(taskRequest.DeviceId);
            stream.Write(taskRequest.StartTime);
            stream.Write(taskRequest.EndTime);
        }

        public void Write(SerializationStream stream, GetTerminalMileageResponse data)
        {
            stream.Write(GetTerminalMileageResponseVersion);
            stream.WriteNullableClass(data, this.WriteGetTerminalMileageResponse);
        }

        private void WriteGetTerminalMileageResponse(SerializationStream stream, GetTerminalMileageResponse terminalMileageResponse)
        {
            stream.Write(terminalMileageResponse.OlapMilage);
            stream.Write(terminalMileageResponse.SensorMilage);
            // OdometrSensorNumber goes through WriteNullable and follows both mileage values.
            stream.WriteNullable(terminalMileageResponse.OdometrSensorNumber, stream.Write);
        }

        public void Write(SerializationStream stream, StatisticTasks data)
        {
            stream.Write(StatisticTasksVersion);
            stream.WriteNullableClass(data, this.WriteStatisticTasks);
        }

        private void WriteStatisticTasks(SerializationStream stream, StatisticTasks data)
        {
            // Five counters in fixed order: waiting, flashing, finished, unavailable, aborted.
            stream.Write(data.WaitingTaskCount);
            stream.Write(data.FlashingTaskCount);
            stream.Write(data.FinishedTaskCount);
            stream.Write(data.UnavailableTaskCount);
            stream.Write(data.AbortedTaskCount);
        }

        /// <summary>
        /// Version 2, like DeviceInfoEx, but with its own layout: TerminalId, SerialId, optional
        /// DeviceType, FirmwareVersion, the company flag, the scope fields and the assigned scope
        /// list.
        /// </summary>
        public void Write(SerializationStream stream, DeviceInfoLight[] data)
        {
            stream.Write(DeviceInfoLightVersion);
            stream.WriteNullableArray(data, this.WriteDeviceInfoLight);
        }

        private void WriteDeviceInfoLight(SerializationStream stream, DeviceInfoLight data)
        {
            stream.Write(data.TerminalId);
            stream.Write(data.SerialId);
            stream.WriteNullable(data.DeviceType, stream.Write);
            stream.Write(data.FirmwareVersion);
            stream.Write(data.IsCompanyAssigned);
            // ScopeFlag is narrowed to one byte, and ScopeId follows as an optional value.
            stream.Write((byte)data.ScopeFlag);
            stream.WriteNullable(data.ScopeId, stream.Write);
            stream.WriteArray(data.AssignedScopes, stream.Write);
        }

        public void Write(SerializationStream stream, TerminalRequest data)
        {
            stream.Write(TerminalRequestVersion);
            stream.WriteNullableClass(data, this.WriteTerminalRequest);
        }

        private void WriteTerminalRequest(SerializationStream stream, TerminalRequest data)
        {
            // A reader must consume SerialId, AutoAddCompanyName and SessionId in this order.
            stream.Write(data.SerialId);
            stream.Write(data.AutoAddCompanyName);
            stream.Write(data.SessionId);
        }

        /// <summary>
        /// Like DeviceInfo, DeviceInfoEx, DeviceInfoLight and ConfigurationTaskInfo, SmsCommandTask
        /// has only an array overload here, so it is always written as a versioned list.
        /// </summary>
        public void Write(SerializationStream stream, SmsCommandTask[] data)
        {
            stream.Write(SmsCommandTaskVersion);
            stream.WriteNullableArray(data, this.WriteSmsCommandTask);
        }

        private void WriteSmsCommandTask(SerializationStream stream, SmsCommandTask data)
        {
            stream.Write(data.Id);
            stream.Write(data.CommandText);
            stream.Write(data.CreatedDate);
            stream.Write(data.Comment);
            stream.Write(data.CreatorLogin);
            stream.Write(data.CreatorAccountId);
            stream.Write(data.LastChangedUtc);
            // ConfigurationState is written as a single byte between LastChangedUtc and the
            // Answers list. TryCount comes last, after the variable-length answers, so a reader
            // must consume the whole list before reaching it.
            stream.Write((byte)data.ConfigurationState);
            stream.WriteArray(data.Answers, stream.Write);
            stream.Write(data.TryCount);
        }

        public void Write(SerializationStream stream, DeviceSmsRequest data)
        {
            stream.Write(DeviceSmsRequestVersion);
            stream.WriteNullableClass(data, this.WriteDeviceSmsRequest);
        }

        private void WriteDeviceSmsRequest(SerializationStream stream, DeviceSmsRequest deviceRequest)
        {
            stream.Write(deviceRequest.DeviceId);
            stream.Write(deviceRequest.Text);
        }

        public void Write(SerializationStream stream, ConfigurationTaskInfo[] data)
        {
            stream.Write(ConfigurationTaskInfoVersion);
            stream.WriteNullableArray(data, this.WriteConfigurationTaskInfo);
        }

        private void WriteConfigurationTaskInfo(SerializationStream stream, ConfigurationTaskInfo data)
        {
            stream.Write(data.TaskId);
            stream.Write(data.IsTaskCompleted);
            stream.Write(data.Comment);
            stream.Write(data.CreatedDateUtc);
            stream.Write(data.LastChangedUtc);
            stream.Write(data.CreatorAccountId);
            stream.Write(data.CreatorLogin);
            // The nested State object is flattened: its TryCount, LastFrameNumber, ProcessState
            // and ConfigurationState follow the creator fields directly with no nesting marker,
            // and ConfigurationState is narrowed to a byte. State is dereferenced without a check,
            // so it must be set on every element.
            stream.Write(data.State.TryCount);
            stream.Write(data.State.LastFrameNumber);
            stream.Write(data.State.ProcessState);
            stream.Write((byte)data.State.ConfigurationState);
        }

        public void Write(SerializationStream stream, DevicesWhiteListRequest data)
        {
            stream.Write(DevicesWhiteListRequestVersion);
            stream.WriteNullableClass(data, WriteDevicesWhiteListRequest);
        }

        private void WriteDevicesWhiteListRequest(SerializationStream stream, DevicesWhiteListRequest request)
        {
            // Same shape as DeviceConfigurationTasksRequest: one outer version, then the list of
            // per-device entries, each without a version.
            stream.WriteNullableArray(request.Tasks, this.WriteDeviceWhiteListRequest);
        }

        /// <summary>
        /// Each entry is DeviceId then TaskData. Compared with WriteDeviceConfigurationTaskRequest,
        /// it has no SignatureData and no task type byte.
        /// </summary>
        private void WriteDeviceWhiteListRequest(SerializationStream stream, DeviceWhiteListRequest deviceRequest)
        {
            stream.Write(deviceRequest.DeviceId);
            stream.Write(deviceRequest.TaskData);
        }
    }
}
