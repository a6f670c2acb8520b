/*
 * Groups basic license previews and terminal license previews as two separate arrays in one
 * object.
 */
namespace Scout.Plugins.Core.Licensing
{
    public class TerminalsLicensePreviewCollectionDto
    {
        public BasicLicensePreviewDto[] BasicLicensePreviews { get; set; }
        public TerminalsLicensePreviewDto[] LicensePreviews { get; set; }
    }
}
