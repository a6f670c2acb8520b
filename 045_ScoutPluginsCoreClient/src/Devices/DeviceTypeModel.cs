/*
 * Lazily created singleton that turns the registered device type descriptors into view models for
 * display, reading them from DeviceTypeDescriptionController on every call.
 */
using Scout.Plugins.Core.Devices;
using System;
using System.Collections.Generic;

namespace Scout.Plugins.Core.Client.Devices
{
	public class DeviceTypeModel
	{
		private static readonly Lazy<DeviceTypeModel> InstanceFactory = new Lazy<DeviceTypeModel>(() => new DeviceTypeModel());
		public static DeviceTypeModel Instance => InstanceFactory?.Value;

		private DeviceTypeModel()
		{

		}

		public DeviceTypeViewModel[] GetDeviceTypes()
		{
			IDictionary<Guid, IDeviceTypeDescriptor> descriptions = DeviceTypeDescriptionController.Instance?.GetAllDescriptors();
			if (descriptions == null)
			{
				// A missing controller or descriptor map gives an empty array rather than null.
				return new DeviceTypeViewModel[0];
			}

			List<DeviceTypeViewModel> deviceTypes = new List<DeviceTypeViewModel>(descriptions.Count);
			foreach (KeyValuePair<Guid, IDeviceTypeDescriptor> pair in descriptions)
			{
				// Null descriptors are skipped, so the result can be shorter than the map.
				if (pair.Value == null)
				{
					continue;
				}

				DeviceTypeViewModel viewModel = new DeviceTypeViewModel(pair.Key, pair.Value.Title);
				deviceTypes.Add(viewModel);
			}

			return deviceTypes.ToArray();
		}

		public string GetDeviceTypeTitle(Guid protocolType)
		{
			IDeviceTypeDescriptor description = DeviceTypeDescriptionController.Instance?.GetDescriptor(protocolType);
			// Null when the controller or the descriptor is missing.
			return description?.Title;
		}
	}
}
