/*
 * Gives every ResourceHelper access to one shared Resources instance, created once for the type,
 * through an instance property.
 */
using Scout.Explorer.Maps.GMap.Properties;

namespace Scout.Explorer.Maps.GMap
{
	public class ResourceHelper
	{
		private static readonly Resources ResourceDictionary = new Resources();

		public Resources Resources
		{
			get
			{
				return ResourceDictionary;
			}
		}
	}
}
