/*
 * Preview row for a unit: its id, name, state number and scope ids.
 */
namespace Scout.Plugins.Core.Units
{
    public class UnitScopesPreviewDto
    {
        public int UnitId { get; set; }

        public string UnitName { get; set; }

        public string StateNumber { get; set; }

        public int[] ScopesId { get; set; }
    }
}
