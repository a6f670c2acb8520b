/*
 * Sends device type register and unregister notices across a communicator as Base64-serialized
 * GUID requests, which DeviceTypeConfigurationRegistrarHandler handles on the other side. It
 * implements the interface that DeviceTypeConfigurationController.ExternalRegistrar uses. Setting
 * it there announces each local registration to the remote process.
 */
using System;
using Scout.Infrastructure.Net.Communication;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.ObjectOperations;
using Scout.Plugins.Core.ObjectOperations.Serialization;

namespace Scout.Plugins.Core.Devices.Proxy
{
	public class DeviceTypeConfigurationRegistrarProxy : IDeviceTypeConfigurationRegistrar
	{
		/// <summary>
		/// These must match DeviceTypeConfigurationRegistrarHandler's names, including the
		/// UnRegister spelling.
		/// </summary>
		private const string HandlerName = "DeviceTypeConfigurationRegistrar";
		private const string MethodRegisterConfigurationProvider = "RegisterConfigurationProvider";
		private const string MethodUnRegisterConfigurationProvider = "UnRegisterConfigurationProvider";

		private readonly ICommunicator _communicator;
		private readonly ObjectOperationsWriter _objectOperationsWriter = new ObjectOperationsWriter();
		public DeviceTypeConfigurationRegistrarProxy(ICommunicator communicator)
		{
			_communicator = communicator;
		}

		public void RegisterDeviceTypeConfiguration(Guid deviceTypeId)
		{
			var request = new ObjectGuidRequest(deviceTypeId);

			var argument = CustomSerializer.Instance.SerializeBase64<ObjectGuidRequest>(_objectOperationsWriter, request);
			// The reply is ignored; these notices are one-way.
			this._communicator.Send(HandlerName, MethodRegisterConfigurationProvider, argument, null);
		}

		public void UnregisterDeviceTypeConfiguration(Guid deviceTypeId)
		{
			var request = new ObjectGuidRequest(deviceTypeId);

			var argument = CustomSerializer.Instance.SerializeBase64<ObjectGuidRequest>(_objectOperationsWriter, request);
			this._communicator.Send(HandlerName, MethodUnRegisterConfigurationProvider, argument, null);
		}
	}
}
