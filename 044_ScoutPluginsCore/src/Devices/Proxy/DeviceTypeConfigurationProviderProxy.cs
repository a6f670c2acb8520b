/*
 * Represents a device type configuration provider that lives across a communicator link. Asking it
 * for a default configuration sends the provider GUID to the DeviceTypeConfigurationProvider
 * handler. It then deserializes the Base64 reply into a DeviceConfiguration.
 */
using System;
using Scout.Infrastructure.Net.Communication;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.ObjectOperations;
using Scout.Plugins.Core.ObjectOperations.Serialization;
using Scout.Plugins.Core.Terminals.Serialization;

namespace Scout.Plugins.Core.Devices.Proxy
{
	public class DeviceTypeConfigurationProviderProxy : IDeviceTypeConfigurationProvider
	{
		/// <summary>
		/// These names must exactly match DeviceTypeConfigurationProviderHandler's constants, or
		/// the call is not routed to it.
		/// </summary>
		private const string HandlerName = "DeviceTypeConfigurationProvider";
		private const string MethodCreateDefaultConfiguration = "CreateDefaultConfiguration";

		private readonly Guid _providerId;
		private readonly ICommunicator _communicator;

		private readonly ObjectOperationsWriter _objectOperationsWriter = new ObjectOperationsWriter();
		private readonly TerminalConfigurationReader _terminalConfigurationReader = new TerminalConfigurationReader();  

		public DeviceTypeConfigurationProviderProxy(ICommunicator communicator, Guid providerGuid)
		{
			_providerId = providerGuid;
			_communicator = communicator;
		}

		public DeviceConfiguration CreateDefaultConfiguration()
		{
			var request = new ObjectGuidRequest(this._providerId);

			var argument = CustomSerializer.Instance.SerializeBase64<ObjectGuidRequest>(_objectOperationsWriter, request);
			var replyBase64 = this._communicator.Send(HandlerName, MethodCreateDefaultConfiguration, argument, null);
			// A null reply, which the handler sends when it finds no provider, comes back as null.
			if (replyBase64 == null)
			{
				return null;
			}

			return CustomSerializer.Instance.DeserializeBase64<DeviceConfiguration>(_terminalConfigurationReader, replyBase64);
		}
	}
}
