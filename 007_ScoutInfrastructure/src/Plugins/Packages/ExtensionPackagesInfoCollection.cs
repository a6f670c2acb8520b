/*
 * Data contract wrapping an array of extension package infos. A new instance starts with an empty
 * array rather than null.
 */
using System.Runtime.Serialization;

namespace Scout.Infrastructure.Plugins.Packages
{
	[DataContract]
	public class ExtensionPackagesInfoCollection
	{
		public ExtensionPackagesInfoCollection()
		{
			ExtensionPackagesInfos = new ExtensionPackagesInfo[0];
		}

		[DataMember(EmitDefaultValue = false)]
		public ExtensionPackagesInfo[] ExtensionPackagesInfos { get; set; }
	}
}
