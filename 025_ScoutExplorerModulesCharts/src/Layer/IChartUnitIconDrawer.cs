using Scout.Infrastructure.Client.Drawing;
using Scout.Infrastructure.Geo;

namespace Scout.Explorer.Modules.Charts.Layer
{
	/// <summary>
	/// Draws chart unit icon. Chart unit icons are drawn on chart units 
	/// which have valid geo information.
	/// </summary>
	public interface IChartUnitIconDrawer
	{
		/// <summary>
		/// Draws chart unit icon on given location.
		/// </summary>
		/// <returns>The drawn element.</returns>
		object DrawIcon(ImageInfo iconImageInfo, Location location, short angle);

		/// <summary>
		/// Erases drawn icon.
		/// </summary>
		/// <param name="drawnObject">The drawn element. This is the element returned by DrawIcon method.</param>
		void Erase(object drawnObject);
	}
}
