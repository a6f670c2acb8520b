/*
 * Holds one group's area, its outline locations, its signature position, the drawn objects for
 * each, and a located flag.
 */
using Scout.Infrastructure.Geo;

namespace Scout.Explorer.Modules.Units.Layer.Data
{
	class GroupDrawObject
	{
		public int Id;
		public Area Area;
		public Location[] AreaLocations;
		public Location SignatureLocation;

		public object AreaObject;
		public object SignatureObject;

		public bool Located;
	}
}
