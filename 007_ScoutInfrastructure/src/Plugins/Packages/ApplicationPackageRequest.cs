using System;
using System.Runtime.Serialization;

namespace Scout.Infrastructure.Plugins.Packages
{
	/// <summary>
	/// EmitDefaultValue = false leaves out members that hold their default value, such as
	/// Guid.Empty for ApplicationId.
	/// </summary>
	[DataContract]
	public class ApplicationPackageRequest
	{
		public ApplicationPackageRequest()
		{
		}

		public ApplicationPackageRequest(Guid applicationId, ScoutId extensionId, ScoutId packageId)
		{
			ApplicationId = applicationId;
			ExtensionId = extensionId;
			PackageId = packageId;
		}

		/// <summary>
		/// GUID of client application.
		/// </summary>
		[DataMember(EmitDefaultValue = false)]
		public Guid ApplicationId { get; set; }

		/// <summary>
		/// ID of extension.
		/// </summary>
		[DataMember(EmitDefaultValue = false)]
		public ScoutId ExtensionId { get; set; }

		/// <summary>
		/// ID of package.
		/// </summary>
		[DataMember(EmitDefaultValue = false)]
		public ScoutId PackageId { get; set; }
	}
}
