/*
 * Wraps the array of basic license previews that GetBasicLicenses returns.
 */
namespace Scout.Plugins.Core.Licensing
{
    public class BasicLicensePreviewCollectionDto
    {
        public BasicLicensePreviewDto[] Previews { get; set; }
    }
}
