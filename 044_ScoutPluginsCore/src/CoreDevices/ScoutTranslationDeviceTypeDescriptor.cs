/*
 * Describes the ScoutTranslation device type; Description, Name and Title each return
 * "ScoutTranslation", with no "(Ядро)" suffix.
 */
using Scout.Plugins.Core.Devices;

namespace Scout.Plugins.Core.CoreDevices
{
	public class ScoutTranslationDeviceTypeDescriptor : IDeviceTypeDescriptor
	{
		public string Description
		{
			get { return "ScoutTranslation"; }
		}

		public string Name
		{
			get { return "ScoutTranslation"; }
		}

		public string Title
		{
			get { return "ScoutTranslation"; }
		}
	}
}
