/*
 * Wraps driver scope previews; the array starts empty rather than null.
 */
namespace Scout.Plugins.Core.Drivers
{
    public class DriverScopesPreviewDtoCollection
    {
		public DriverScopesPreviewDtoCollection()
		{
			DriverPreviews = new DriverScopesPreviewDto[0];
		}

        public DriverScopesPreviewDto[] DriverPreviews { get; set; }
    }
}
