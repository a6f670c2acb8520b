/*
 * Data contract naming one package of one extension. Both IDs are set by the constructor and have
 * private setters, so only the constructor or the serializer assigns them.
 */
using System.Runtime.Serialization;

namespace Scout.Infrastructure.Plugins.Packages
{
	[DataContract]
	public class ExtensionPackageRequest
	{
		public ExtensionPackageRequest(ScoutId extensionId, ScoutId packageId)
		{
			ExtensionId = extensionId;
			PackageId = packageId;
		}

		[DataMember]
		public ScoutId ExtensionId { get; private set; }

		[DataMember]
		public ScoutId PackageId { get; private set; }
	}
}
