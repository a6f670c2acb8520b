/*
 * Declares a repository that answers a journal request with Studio notification journal entries.
 */
using Scout.Infrastructure.Repositories;

namespace Scout.Plugins.Core.Notifications.Api.v0.Delivery.Studio
{
    public interface IStudioNotificationJournalRepository : IRepository
    {
        StudioNotificationJournalResponse GetJournalEntries(StudioNotificationJournalRequest request);
    }
}
