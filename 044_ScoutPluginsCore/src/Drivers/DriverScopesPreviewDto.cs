/*
 * Driver name summary, plus the ids of the scopes linked to that driver.
 */
namespace Scout.Plugins.Core.Drivers
{
    public class DriverScopesPreviewDto
    {
        public int DriverId { get; set; }
        public string LastName { get; set; }
        public string FirstName { get; set; }
        public string PatronymicName { get; set; }
        public int[] ScopesId { get; set; }
    }
}
