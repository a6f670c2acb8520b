namespace Scout.Plugins.Core.Notifications.Api.v0.Channels
{
	/// <summary>
	/// Represents notification channel preview
	/// </summary>
	public class NotificationChannelPreviewDto
	{

		#region Properties

		/// <summary>
		/// Unique id of notification channel.
		/// </summary>
		public int Id { get; private set; }

		/// <summary>
		/// Unique id of channel type.
		/// </summary>
		public System.Guid ChannelTypeId { get; private set; }

		/// <summary>
		/// Channel name.
		/// </summary>
		public string Name { get; private set; }
		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="NotificationChannelPreviewDto"/> class.
		/// </summary>
		/// <param name="id">Notification channel id.</param>
		/// <param name="channelTypeId">Notification channel type id.</param>
		/// <param name="name">Channel name.</param>
		public NotificationChannelPreviewDto(int id, System.Guid channelTypeId, string name)
		{
			// A preview carries no company id and no configuration, only enough to list the
			// channel.
			Id = id;
			ChannelTypeId = channelTypeId;
			Name = name;
		}
		#endregion
	}
}
