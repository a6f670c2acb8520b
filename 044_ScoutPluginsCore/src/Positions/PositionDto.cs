/*
 * Mutable record for one position, with a Clone that returns an independent copy.
 */
namespace Scout.Plugins.Core.Positions
{
    public class PositionDto
    {
        public int PositionId { get; set; }
        public string Name { get; set; }
        public int OwnerId { get; set; }
        public string Description { get; set; }
        public bool Assigned { get; set; }

        /// <summary>
        /// Member-wise copy: the strings are shared but immutable, so later edits to either object
        /// stay separate.
        /// </summary>
        public PositionDto Clone()
        {
            return new PositionDto
            {
                Assigned = Assigned,
                Description = Description,
                Name = Name,
                OwnerId = OwnerId,
                PositionId = PositionId
            };
        }
    }
}
