/*
 * Wraps a PositionDto array, which the constructor starts empty so a fresh instance never holds
 * null.
 */
namespace Scout.Plugins.Core.Positions
{
    public class PositionDtoCollection
    {
        public PositionDtoCollection()
        {
            this.Positions = new PositionDto[0];
        }

        public PositionDto[] Positions { get; set;}
    }
}
