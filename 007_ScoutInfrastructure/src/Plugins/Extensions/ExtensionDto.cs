/*
 * Plain carrier for an extension's title, description, name and ScoutId, plus the PackageInfo
 * records of its packages, with no data-contract attributes.
 */
using Scout.Infrastructure.Plugins.Packages;

namespace Scout.Infrastructure.Plugins.Extensions
{
    public class ExtensionDto
    {
        public string Title { get; set; }
        public string Description { get; set; }
        public string Name { get; set; }
        public ScoutId ExtensionId { get; set; }
        public PackageInfo[] Packages { get; set; }
    }
}
