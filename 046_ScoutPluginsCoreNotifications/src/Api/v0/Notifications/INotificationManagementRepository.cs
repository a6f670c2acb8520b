/*
 * Defines the operations on notifications: previews of all notifications and of notification
 * roles, and a full notification by id. Creation returns the new id, and status changes, updates
 * and deletion return an operation result.
 */
using Scout.Plugins.Core.ObjectOperations;
using Scout.Infrastructure.Repositories;

namespace Scout.Plugins.Core.Notifications.Api.v0.Notifications
{
    /// <summary>
    ///   Provides access to notifications.
    /// </summary>
    public interface INotificationManagementRepository : IRepository
    {
        #region Members

        NotificationPreviewCollectionResponse GetNotifications();

        NotificationPreviewRoleCollectionResponse GetNotificationRoles();

        NotificationResponse GetNotification(ObjectIdRequest request);

        ObjectOperationResponse SetNotificationStatus(NotificationStatusRequest request);

        ObjectIdResponse CreateNotification(NotificationDto request);

        ObjectOperationResponse UpdateNotification(NotificationDto request);

        ObjectOperationResponse DeleteNotification(ObjectIdRequest request);

        #endregion
    }
}
