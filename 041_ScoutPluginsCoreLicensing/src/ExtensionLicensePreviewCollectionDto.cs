/*
 * Wraps an array of extension license previews in one object.
 */
namespace Scout.Plugins.Core.Licensing
{
    public class ExtensionLicensePreviewCollectionDto
    {
        public ExtensionLicensePreviewDto[] Previews { get; set; }
    }
}
