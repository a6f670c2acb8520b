/*
 * Data contract batching several single-package requests. A null array is left out of the
 * serialized output.
 */
using System.Runtime.Serialization;

namespace Scout.Infrastructure.Plugins.Packages
{
	[DataContract]
	public class ExtensionPackagesRequest
	{
		[DataMember(EmitDefaultValue = false)]
		public ExtensionPackageRequest[] Requests { get; set; }
	}
}
