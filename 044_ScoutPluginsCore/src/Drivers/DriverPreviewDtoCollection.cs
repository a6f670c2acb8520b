/*
 * Wraps an array of driver previews as one object.
 */
namespace Scout.Plugins.Core.Drivers
{
    public class DriverPreviewDtoCollection
    {
        public DriverPreviewDto[] Drivers { get; set; }
    }
}
