/*
 * Transfer shape for one package: descriptive texts, target application GUID, owning extension and
 * package IDs, and its assemblies.
 */
using System;

namespace Scout.Infrastructure.Plugins.Packages
{
	public class PackageDto
	{
		public string Title { get; set; }

		public string Description { get; set; }

		public string Name { get; set; }

		public Guid TargetApplication { get; set; }

		public ScoutId ExtensionId { get; set; }

		public ScoutId PackageId { get; set; }

		public AssemblyDto[] Assemblies { get; set; }
	}
}
