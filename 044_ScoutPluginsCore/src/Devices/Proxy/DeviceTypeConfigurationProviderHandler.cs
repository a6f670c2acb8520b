/*
 * Serves remote default-configuration calls. It decodes a Base64 request naming a device type,
 * finds that type's provider in the DeviceTypeConfigurationController singleton, and returns the
 * provider's default DeviceConfiguration as Base64. It pairs with
 * DeviceTypeConfigurationProviderProxy, which sends the same handler and method names. An unknown
 * method, a request that deserializes to null, or a missing provider all give null.
 */
using System;
using Scout.Infrastructure.Serialization;
using Scout.Infrastructure.Net.Communication;
using Scout.Plugins.Core.ObjectOperations.Serialization;
using Scout.Plugins.Core.Terminals.Serialization;
using Scout.Plugins.Core.ObjectOperations;

namespace Scout.Plugins.Core.Devices.Proxy
{
	public class DeviceTypeConfigurationProviderHandler : ICommunicatorMessageHandler
	{
		public const string HandlerName = "DeviceTypeConfigurationProvider";
		private const string MethodCreateDefaultConfiguration = "CreateDefaultConfiguration";

		private readonly ObjectOperationsReader _objectOperationsReader = new ObjectOperationsReader(); 
		private readonly TerminalConfigurationWriter _terminalConfigurationWriter = new TerminalConfigurationWriter(); 

		public string Handle(ICommunicator communicator, CommunicatorMessage message)
		{
			if ((message == null) || (message.Method == null))
			{
				return null;
			}
			var argument = message.Argument;

			// Only one method name is handled; any other name falls through to null.
			switch (message.Method)
			{
				case MethodCreateDefaultConfiguration:
					return OnCreateDefaultConfiguration(argument);
			}

			return null;
		}

		private string OnCreateDefaultConfiguration(string argument)
		{
			var request = CustomSerializer.Instance.DeserializeBase64<ObjectGuidRequest>(_objectOperationsReader, argument);
			if (request == null)
			{
				return null;
			}

			var provider = DeviceTypeConfigurationController.Instance.GetConfigurationProvider(request.Guid);
			if (provider == null)
			{
				return null;
			}

			// The provider may be a DeviceTypeConfigurationProviderProxy registered by
			// DeviceTypeConfigurationRegistrarHandler, and then this call is forwarded over that
			// proxy's communicator.
			var terminalConfiguration = provider.CreateDefaultConfiguration();
			return CustomSerializer.Instance.SerializeBase64<DeviceConfiguration>(_terminalConfigurationWriter, terminalConfiguration);
		}
	}
}
