/*
 * Immutable telemetry settings whose Properties is never null, because a null argument becomes an
 * empty container.
 */
using Scout.Platform.Library;

namespace Scout.Plugins.Core.Client.ClientTelemetry
{
	public sealed class ClientTelemetrySettings
	{
		public readonly bool CollectData;
		public readonly PropertyContainer Properties;

		public ClientTelemetrySettings(bool collectData, PropertyContainer properties)
		{
			CollectData = collectData;
			Properties = properties ?? new PropertyContainer(null);
		}
	}
}
