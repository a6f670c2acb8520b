/*
 * Short driver summary holding only the id and the name parts.
 */
namespace Scout.Plugins.Core.Drivers
{
    public class DriverPreviewDto
    {
        public int DriverId { get; set; }
        public string LastName { get; set; }
        public string FirstName { get; set; }
        public string PatronymicName { get; set; }
    }
}
