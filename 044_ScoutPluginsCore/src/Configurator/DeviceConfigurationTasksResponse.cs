/*
 * Result of a batch task creation: the Guid ids of the created tasks.
 */
using System;

namespace Scout.Plugins.Core.Configurator
{
	public class DeviceConfigurationTasksResponse
	{
		public Guid[] TaskIds { get; set; }
	}
}
