#region Using Directives

using System.Windows.Media;
using Scout.Plugins.Core.Charts;

#endregion

namespace Scout.Plugins.Core.Client.Tracks.Customization
{
	/// <summary>
	/// Holds the drawing settings for a track; any of its members may be null when nothing is
	/// customized.
	/// </summary>
	public class TrackCustomizationInfo
	{
		#region Properties

		/// <summary>
		/// Gets or sets track default color.
		/// </summary>
		public Color? DefaultColor { get; set; }

		/// <summary>
		/// Gets or sets markers.
		/// </summary>
		public TrackMarkerInfo[] Markers { get; set; }

		/// <summary>
		/// The charts.
		/// </summary>
		public ChartInfo[] Charts { get; set; }

		#endregion
	}
}
