/*
 * Holds one unit's draw state: its info, optional location, drawn object, animation, and located
 * and loaded flags.
 */
using Scout.Infrastructure.Geo;
using Scout.Plugins.Map.Client.Animation;

namespace Scout.Explorer.Modules.Units.Layer.Data
{
	class UnitDrawObject
	{
		public int Id;
		public UnitInfo UnitInfo;
		public Location? Location;

		public object DrawingObject;

		public MapObjectAnimation Animation;
		
		public bool Located;
		public bool IsLoaded;
	}
}
