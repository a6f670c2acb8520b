using Scout.Plugins.Core.Notifications.Channels;

namespace Scout.Plugins.Core.Notifications.Api.v0.Channels
{
	/// <summary>
	/// Represents notification channel.
	/// </summary>
	public class NotificationChannelDto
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

		/// <summary>
		/// Id of defining company.
		/// </summary>
		public int CompanyId { get; private set; }

		/// <summary>
		/// Channel configuration object. This object type depends of channel type.
		/// </summary>
		public INotificationChannelConfiguration Configuration { get; private set; }

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="NotificationChannelDto"/> class.
		/// </summary>
		/// <param name="id">Notification channel id.</param>
		/// <param name="channelTypeId">Notification channel type id.</param>
		/// <param name="name">Channel name.</param>
		/// <param name="companyId">Company id.</param>
		/// <param name="configuration">Channel configuration.</param>
		public NotificationChannelDto(int id, int companyId, System.Guid channelTypeId, string name, INotificationChannelConfiguration configuration)
		{
			// Fields are stored exactly as given, with no checks, so null name or configuration
			// stay null.
			Id = id;
			CompanyId = companyId;
			ChannelTypeId = channelTypeId;
			Name = name;
			// For a channel type the client has no serializer for, this holds the raw bytes as
			// they were received.
			Configuration = configuration;
		}

		#endregion
	}
}
