/*
 * Pairs an extension ID with the IDs of its packages.
 */
namespace Scout.Infrastructure.Plugins.Packages
{
	public class ExtensionPackagesInfo
	{
		public ScoutId ExtensionId { get; set; }

		public ScoutId[] PackagesIds { get; set; }
	}
}
