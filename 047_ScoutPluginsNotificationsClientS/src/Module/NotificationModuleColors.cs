/*
 * Shared brushes for the notification module's panels, selection states, lines and valid, invalid
 * or neutral markers, each created once as a static field. Every colour is given with full alpha
 * 255, so all of them are opaque except the transparent one below.
 */
using System.Windows.Media;

namespace Scout.Plugins.Notifications.Client.Studio.Module
{
	public static class NotificationModuleColors
	{
		public static readonly Brush PanelBrush = new SolidColorBrush(Color.FromArgb(255, 230, 239, 250));
		/// <summary>
		/// Transparent, so a selected item shows whatever background lies behind it.
		/// </summary>
		public static readonly Brush SelectedBrush = new SolidColorBrush(Colors.Transparent);
		public static readonly Brush SelectedTextBrush = new SolidColorBrush(Colors.Black);
		public static readonly Brush UnselectedBrush = new SolidColorBrush(Color.FromArgb(255, 206, 220, 237));
		public static readonly Brush UnselectedTextBrush = new SolidColorBrush(Color.FromArgb(255, 100, 128, 163));
		public static readonly Brush LineBrush = new SolidColorBrush(Color.FromArgb(255, 139, 163, 191));
		/// <summary>
		/// Same red as InvalidTextBrush, but kept as a separate instance.
		/// </summary>
		public static readonly Brush InvalidLineBrush = new SolidColorBrush(Color.FromArgb(255, 255, 0, 0));
		public static readonly Brush NeutralBrush = new SolidColorBrush(Color.FromArgb(255, 179, 179, 179));
		public static readonly Brush ValidBrush = new SolidColorBrush(Color.FromArgb(255, 111, 196, 51));
		public static readonly Brush InvalidBrush = new SolidColorBrush(Color.FromArgb(255, 176, 7, 7));
		public static readonly Brush InvalidTextBrush = new SolidColorBrush(Color.FromArgb(255, 255, 0, 0));
	}
}
