/*
 * Declares a repository whose one call answers a StudioNotificationRequest with a
 * StudioNotificationResponse.
 */
using Scout.Infrastructure.Repositories;

namespace Scout.Plugins.Core.Notifications.Api.v0.Delivery.Studio
{
    public interface IStudioNotificationRepository : IRepository
    {
        StudioNotificationResponse GetNotificationsSince(StudioNotificationRequest request);
    }
}
