/*
 * Defines the operations on notification channels in the same shape as the addressee group
 * repository. A single channel comes back in full by id, and previews cover all channels or one
 * company's. Creation returns the new id, and update or deletion returns an operation result.
 */
using Scout.Plugins.Core.ObjectOperations;
using Scout.Infrastructure.Repositories;

namespace Scout.Plugins.Core.Notifications.Api.v0.Channels
{
    /// <summary>
    ///   Provides access to notification channels.
    /// </summary>
    public interface INotificationChannelRepository : IRepository
    {
        #region Members

        NotificationChannelResponse GetNotificationChannel(ObjectIdRequest channelId);

        NotificationChannelPreviewCollectionResponse GetNotificationChannels();

        NotificationChannelPreviewCollectionResponse GetCompanyNotificationChannels(ObjectIdRequest companyId);

        ObjectIdResponse CreateNotificationChannel(NotificationChannelDto channel);

        ObjectOperationResponse UpdateNotificationChannel(NotificationChannelDto channel);

        ObjectOperationResponse DeleteNotificationChannel(ObjectIdRequest channel);

        #endregion
    }
}
