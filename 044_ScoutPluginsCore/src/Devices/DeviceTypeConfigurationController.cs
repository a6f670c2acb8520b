/*
 * Keeps a process-wide map from device type GUIDs to configuration providers, reached through a
 * lazily created singleton. Each register or unregister call also passes the GUID to an optional
 * external registrar, so another party learns which device types have providers. Lookups of
 * unknown types return null.
 */
using System;
using System.Collections.Generic;

namespace Scout.Plugins.Core.Devices
{
	public class DeviceTypeConfigurationController
	{
		/// <summary>
		/// The true flag makes creation thread-safe, so concurrent first reads of Instance share
		/// one object.
		/// </summary>
		private static readonly Lazy<DeviceTypeConfigurationController> InstanceFactory = new Lazy<DeviceTypeConfigurationController>(delegate
		{
			return new DeviceTypeConfigurationController();
		}, true);

		private readonly Dictionary<Guid, IDeviceTypeConfigurationProvider> _configurationProviders;
		public static DeviceTypeConfigurationController Instance
		{
			get
			{
				return DeviceTypeConfigurationController.InstanceFactory.Value;
			}
		}
		public IDeviceTypeConfigurationRegistrar ExternalRegistrar { get; set; }
		private DeviceTypeConfigurationController()
		{
			this._configurationProviders = new Dictionary<Guid, IDeviceTypeConfigurationProvider>();
		}
		/// <summary>
		/// Registering a GUID a second time replaces the earlier provider, and the registrar is
		/// notified on every call.
		/// </summary>
		public void RegisterConfigurationProvider(Guid deviceType, IDeviceTypeConfigurationProvider provider)
		{
			this._configurationProviders[deviceType] = provider;
			IDeviceTypeConfigurationRegistrar externalRegistrar = this.ExternalRegistrar;
			if (externalRegistrar != null)
			{
				externalRegistrar.RegisterDeviceTypeConfiguration(deviceType);
			}
		}
		/// <summary>
		/// The registrar is told even when no provider was stored for this GUID.
		/// </summary>
		public void UnregisterConfigurationProvider(Guid deviceType)
		{
			if (this._configurationProviders.ContainsKey(deviceType))
			{
				this._configurationProviders.Remove(deviceType);
			}
			IDeviceTypeConfigurationRegistrar externalRegistrar = this.ExternalRegistrar;
			if (externalRegistrar != null)
			{
				externalRegistrar.UnregisterDeviceTypeConfiguration(deviceType);
			}
		}
		public IDeviceTypeConfigurationProvider GetConfigurationProvider(Guid deviceType)
		{
			IDeviceTypeConfigurationProvider result;
			if (!this._configurationProviders.TryGetValue(deviceType, out result))
			{
				return null;
			}
			return result;
		}
	}
}
