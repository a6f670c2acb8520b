/*
 * Mutable pair of a device type id and its display title.
 */
using System;

namespace Scout.Plugins.Core.Client.Devices
{
	public class DeviceTypeViewModel
	{
		public DeviceTypeViewModel(Guid deviceType, string title)
		{
			DeviceType = deviceType;
			Title = title;
		}

		public string Title { get; set; }

		public Guid DeviceType { get; set; }
	}
}
