/*
 * Receives register and unregister notices for device types over a communicator and applies them
 * to the local DeviceTypeConfigurationController. A registration stores a
 * DeviceTypeConfigurationProviderProxy bound to the communicator the notice arrived on. Later
 * default-configuration requests for that GUID therefore go back to the side that registered.
 * Every path returns null, since neither operation sends a reply.
 */
using System;
using Scout.Infrastructure.Serialization;
using Scout.Infrastructure.Net.Communication;
using Scout.Plugins.Core.ObjectOperations;
using Scout.Plugins.Core.ObjectOperations.Serialization;

namespace Scout.Plugins.Core.Devices.Proxy
{
	public class DeviceTypeConfigurationRegistrarHandler : ICommunicatorMessageHandler
	{
		public const string HandlerName = "DeviceTypeConfigurationRegistrar";

		private const string MethodRegisterConfigurationProvider = "RegisterConfigurationProvider";
		/// <summary>
		/// The method name is spelled UnRegister with a capital R, and senders must use the same
		/// spelling.
		/// </summary>
		private const string MethodUnRegisterConfigurationProvider = "UnRegisterConfigurationProvider";

		private readonly ObjectOperationsReader _objectOperationsReader = new ObjectOperationsReader();

		public string Handle(ICommunicator communicator, CommunicatorMessage message)
		{
			if ((message == null) || (message.Method == null))
			{
				return null;
			}
			var argument = message.Argument;

			switch (message.Method)
			{
				case MethodRegisterConfigurationProvider:
					return OnRegisterConfigurationProvider(argument, communicator);
				case MethodUnRegisterConfigurationProvider:
					return OnUnregisterConfigurationProvider(argument);
			}

			return null;
		}

		private string OnRegisterConfigurationProvider(string argument, ICommunicator communicator)
		{
			var request = CustomSerializer.Instance.DeserializeBase64<ObjectGuidRequest>(_objectOperationsReader, argument);

			var provider = new DeviceTypeConfigurationProviderProxy(communicator, request.Guid);
			// A repeated registration for the same GUID replaces the earlier proxy, and the
			// controller then notifies its own ExternalRegistrar, if one is set.
			DeviceTypeConfigurationController.Instance.RegisterConfigurationProvider(request.Guid, provider);

			return null;
		}

		private string OnUnregisterConfigurationProvider(string argument)
		{
			var request = CustomSerializer.Instance.DeserializeBase64<ObjectGuidRequest>(_objectOperationsReader, argument);
			DeviceTypeConfigurationController.Instance.UnregisterConfigurationProvider(request.Guid);
			return null;
		}
	}
}
