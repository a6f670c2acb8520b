namespace Scout.Plugins.Core.Notifications.Api.v0.Delivery.Studio
{
	/// <summary>
	/// Name constants of app notification custom properties.
	/// </summary>
	public static class StudioNotificationProperties
	{
		/// <summary>
		/// Every name here shares this prefix so it cannot clash with core notification property
		/// names.
		/// </summary>
		private const string Prefix = "studio_";


		/// <summary>
		/// Whether the notification wants to play the notification sound.
		/// </summary>
		public static readonly string PlaySound = Prefix + "play_sound";
	}
}
