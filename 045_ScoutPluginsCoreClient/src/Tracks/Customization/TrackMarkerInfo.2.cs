using System;
using System.Windows.Media;

namespace Scout.Plugins.Core.Client.Tracks.Customization
{
	/// <summary>
	/// Marker information.
	/// </summary>
	public class TrackMarkerInfo
	{

		/// <summary>
		/// Gets or sets period of apearing.
		/// </summary>
		public DateTime Timestamp { get; set; }

		/// <summary>
		/// Gets or sets text.
		/// </summary>
		public String Text { get; set; }

		/// <summary>
		/// Gets or sets text Color.
		/// </summary>
		public Color TextColor { get; set; }

		/// <summary>
		/// Gets or sets border color.
		/// </summary>
		public Color BorderColor { get; set; }

		/// <summary>
		/// Gets or sets background color.
		/// </summary>
		public Color BackgroundColor { get; set; }
	}
}
