/*
 * Client-side access to the terminal-configuration HTTP service. Each public method sends one
 * request object to a fixed relative path with Post, Get or Delete and returns the typed reply.
 * All calls go through one ScoutHttpProxy built in the constructor. Before any call, the
 * constructor registers a single TerminalConfigurationWriter and TerminalConfigurationReader pair
 * for every request and reply type the methods use except string, bool and Guid. Apart from the
 * proxy, the methods keep no state and need no call order.
 */
using Scout.Infrastructure.Net.ScoutHttp;
using Scout.Plugins.Core.Configurator.Serialization;

namespace Scout.Plugins.Core.Configurator
{
    public class HttpTerminalConfigurationRepository
    {
        /// <summary>
        /// Built once in the constructor, carries all the serialization registrations and serves
        /// every endpoint method.
        /// </summary>
        private readonly ScoutHttpProxy _proxy;

        /// <summary>
        /// The connection passed to the constructor; the private setter means only the constructor
        /// sets it.
        /// </summary>
        public ScoutHttpConnection Connection { get; private set; }

        public HttpTerminalConfigurationRepository(ScoutHttpConnection connection)
        {
            Connection = connection;

            // The proxy has to exist before the registration calls below, which act on it.
            _proxy = new ScoutHttpProxy(connection, "terminal-configuration", true);

			// One writer and one reader instance serve all registered types, not a pair per type.
			var serializer = new TerminalConfigurationWriter();
			var deserializer = new TerminalConfigurationReader();

			// Array replies are registered as the array type itself, matching the exact generic
			// arguments the methods pass to Post and Get. A method that uses a new DTO type would
			// need its own line here to go through this writer and reader.
			_proxy.RegisterCustomSerialization<DeviceInfo[]>(serializer, deserializer);
			_proxy.RegisterCustomSerialization<DeviceInfoEx[]>(serializer, deserializer);
			_proxy.RegisterCustomSerialization<DevicesRequest>(serializer, deserializer);
            _proxy.RegisterCustomSerialization<DeviceConfiguration[]>(serializer, deserializer);
			_proxy.RegisterCustomSerialization<DeviceState[]>(serializer, deserializer);
			_proxy.RegisterCustomSerialization<DeviceRequest>(serializer, deserializer);
			_proxy.RegisterCustomSerialization<DeviceNotification[]>(serializer, deserializer);
			_proxy.RegisterCustomSerialization<DeviceConfigurationTaskRequest>(serializer, deserializer);
			_proxy.RegisterCustomSerialization<DeviceConfigurationTasksRequest>(serializer, deserializer);
			_proxy.RegisterCustomSerialization<DeviceConfigurationTasksResponse>(serializer, deserializer);
            _proxy.RegisterCustomSerialization<ConfigurationTask[]>(serializer, deserializer);
            _proxy.RegisterCustomSerialization<TasksRequest>(serializer, deserializer);
			_proxy.RegisterCustomSerialization<ConfigurationTaskState[]>(serializer, deserializer);
			_proxy.RegisterCustomSerialization<TaskRequest>(serializer, deserializer);
			_proxy.RegisterCustomSerialization<TerminalMileageRequest>(serializer, deserializer);
			_proxy.RegisterCustomSerialization<GetTerminalMileageResponse>(serializer, deserializer);
			_proxy.RegisterCustomSerialization<StatisticTasks>(serializer, deserializer);
			_proxy.RegisterCustomSerialization<DeviceInfoLight[]>(serializer, deserializer);
			_proxy.RegisterCustomSerialization<TerminalRequest>(serializer, deserializer);
			_proxy.RegisterCustomSerialization<SmsCommandTask[]>(serializer, deserializer);
			_proxy.RegisterCustomSerialization<DeviceSmsRequest>(serializer, deserializer);
			_proxy.RegisterCustomSerialization<ConfigurationTaskInfo[]>(serializer, deserializer);
			_proxy.RegisterCustomSerialization<DevicesWhiteListRequest>(serializer, deserializer);
        }

		/// <summary>
		/// The session id string itself is the request body.
		/// </summary>
		public DeviceInfo[] GetUserDevices(string sessionId)
        {
			return _proxy.Post<string, DeviceInfo[]>(sessionId, "/devices");
        }

		/// <summary>
		/// Takes the same session-id body as GetUserDevices but posts it to "/devices-extended" and
		/// reads DeviceInfoEx[].
		/// </summary>
		public DeviceInfoEx[] GetUserDevicesEx(string sessionId)
		{
			return _proxy.Post<string, DeviceInfoEx[]>(sessionId, "/devices-extended");
		}

		/// <summary>
		/// The same DevicesRequest type feeds this call, GetDevicesStates,
		/// GetDeviceConfigurationTasks and GetSmsCommandTasks; only the path and the reply type
		/// differ.
		/// </summary>
		public DeviceConfiguration[] GetDevicesConfiguration(DevicesRequest devicesRequest)
        {
			return _proxy.Post<DevicesRequest, DeviceConfiguration[]>(devicesRequest, "/configurations");
        }

		public DeviceState[] GetDevicesStates(DevicesRequest devicesRequest)
		{
			return _proxy.Post<DevicesRequest, DeviceState[]>(devicesRequest, "/states");
		}

		/// <summary>
		/// Pairs with GetDeviceNotifications, which posts the same DeviceRequest type to a separate
		/// path.
		/// </summary>
		public bool CreateDeviceDataNotification(DeviceRequest deviceRequest)
		{
			return _proxy.Post<DeviceRequest, bool>(deviceRequest, "/create-device-notification");
		}

		public DeviceNotification[] GetDeviceNotifications(DeviceRequest deviceRequest)
		{
			return _proxy.Post<DeviceRequest, DeviceNotification[]>(deviceRequest, "/get-device-notifications");
		}

		/// <summary>
		/// This call alone uses Delete, sending only the session id string.
		/// </summary>
		public bool RemoveDeviceDataNotification(string sessionId)
		{
			return _proxy.Delete<string, bool>(sessionId, "/notifications");
		}

		/// <summary>
		/// Batch form of CreateDeviceConfigurationTask: it returns a Guid array inside
		/// DeviceConfigurationTasksResponse, while the single form returns a bare Guid.
		/// </summary>
		public DeviceConfigurationTasksResponse CreateDeviceConfigurationTasks(DeviceConfigurationTasksRequest deviceConfigurationTasksRequest)
		{
			return _proxy.Post<DeviceConfigurationTasksRequest, DeviceConfigurationTasksResponse>(deviceConfigurationTasksRequest, "/create-device-configuration-tasks");
		}

		public System.Guid CreateDeviceConfigurationTask(DeviceConfigurationTaskRequest deviceConfigurationTaskRequest)
		{
			return _proxy.Post<DeviceConfigurationTaskRequest, System.Guid>(deviceConfigurationTaskRequest, "/create-device-configuration-task");
		}

		public System.Guid CreateSmsCommandTask(DeviceSmsRequest taskRequest)
		{
			return _proxy.Post<DeviceSmsRequest, System.Guid>(taskRequest, "/create-sms-command-task");
		}

		public ConfigurationTask[] GetDeviceConfigurationTasks(DevicesRequest devicesRequest)
		{
			return _proxy.Post<DevicesRequest, ConfigurationTask[]>(devicesRequest, "/get-tasks");
		}

		public SmsCommandTask[] GetSmsCommandTasks(DevicesRequest devicesRequest)
		{
			return _proxy.Post<DevicesRequest, SmsCommandTask[]>(devicesRequest, "/sms-command-tasks");
		}

		/// <summary>
		/// TasksRequest is shared with GetStatisticTasks: this call reads per-task states, and that
		/// one reads aggregate counts.
		/// </summary>
		public ConfigurationTaskState[] GetConfigurationTaskStates(TasksRequest tasksRequest)
		{
			return _proxy.Post<TasksRequest, ConfigurationTaskState[]>(tasksRequest, "/get-task-states");
		}

		public StatisticTasks GetStatisticTasks(TasksRequest tasksRequest)
		{
			return _proxy.Post<TasksRequest, StatisticTasks>(tasksRequest, "/get-statistic-tasks");
		}

		public bool AbortDeviceConfigurationTask(TaskRequest taskRequest)
		{
			return _proxy.Post<TaskRequest, bool>(taskRequest, "/abort-task");
		}

		/// <summary>
		/// The reply is read as GetTerminalMileageResponse, the registered type, not
		/// TerminalMilageResponse.
		/// </summary>
		public GetTerminalMileageResponse GetTerminalMilage(TerminalMileageRequest terminalMileageRequest)
		{
			return _proxy.Post<TerminalMileageRequest, GetTerminalMileageResponse>(terminalMileageRequest, "/get-terminal-mileage");
		}

		/// <summary>
		/// Sends no body; GetCompanyName does the same and reads a plain string.
		/// </summary>
		public ConfigurationTaskInfo[] GetWhiteListTasks()
		{
			return _proxy.Get<ConfigurationTaskInfo[]>("/get-white-list-tasks");
		}

        public string GetCompanyName()
        {
            return _proxy.Get<string>("/get-company-name");
        }

		public DeviceInfoLight[] FindDevices(TerminalRequest terminalRequest)
		{
			return _proxy.Post<TerminalRequest, DeviceInfoLight[]>(terminalRequest, "/find-devices");
		}

		/// <summary>
		/// Replies with the same response type as CreateDeviceConfigurationTasks.
		/// </summary>
		public DeviceConfigurationTasksResponse CreateWhiteListTasks(DevicesWhiteListRequest terminalRequest)
		{
			return _proxy.Post<DevicesWhiteListRequest, DeviceConfigurationTasksResponse>(terminalRequest, "/create-white-list-tasks");
		}
    }
}
