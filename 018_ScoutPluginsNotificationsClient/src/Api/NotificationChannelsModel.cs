/*
 * Exposes read and write operations on notification channels as Tasks, through a lazily created
 * shared instance. Each method resolves INotificationChannelRepository from RepositoryController
 * inside the delegate given to ModelBase.ExecuteAsync and passes its argument through unchanged.
 * If the controller or the repository is absent, the method builds a response with false, and null
 * where the type takes a second argument, instead of calling the repository.
 */
using System;
using System.Threading.Tasks;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Repositories;
using Scout.Plugins.Core.Notifications.Api.v0.Channels;
using Scout.Plugins.Core.ObjectOperations;

namespace Scout.Plugins.Notifications.Client.Api
{
    public class NotificationChannelsModel : ModelBase
    {
        /// <summary>
        /// Lazy&lt;T&gt; in its default thread-safe mode creates the instance once, on the first
        /// access to Instance.
        /// </summary>
        private static readonly Lazy<NotificationChannelsModel> InstanceFactory = new Lazy<NotificationChannelsModel>(() => new NotificationChannelsModel());
        public static NotificationChannelsModel Instance => InstanceFactory.Value;

        public Task<NotificationChannelResponse> GetNotificationChannelById(ObjectIdRequest channelId)
        {
            return ExecuteAsync(() =>
            {
                // The lookup is repeated per call, so a repository registered after this model
                // exists is still used.
                var repository = RepositoryController.Instance?.GetRepository<INotificationChannelRepository>();
                if (repository == null)
                    return new NotificationChannelResponse(false, null);
                return repository.GetNotificationChannel(channelId);
            });
        }
        public Task<NotificationChannelPreviewCollectionResponse> GetNotificationChannels()
        {
            // Here the ?? fallback also replaces a null returned by GetNotificationChannels, while
            // the block-bodied methods pass a null repository result straight through.
            return ExecuteAsync(() => RepositoryController.Instance?.GetRepository<INotificationChannelRepository>()?.GetNotificationChannels() ?? new NotificationChannelPreviewCollectionResponse(false, null));
        }
        public Task<NotificationChannelPreviewCollectionResponse> GetCompanyNotificationChannels(ObjectIdRequest companyId)
        {
            return ExecuteAsync(() =>
            {
                // companyId is forwarded without a null check. Any validation is left to the
                // repository.
                var repository = RepositoryController.Instance?.GetRepository<INotificationChannelRepository>();
                if (repository == null)
                    return new NotificationChannelPreviewCollectionResponse(false, null);
                return repository.GetCompanyNotificationChannels(companyId);
            });
        }
        public Task<ObjectIdResponse> RequestCreateNotificationChannel(NotificationChannelDto channel)
        {
            return ExecuteAsync(() =>
            {
                var repository = RepositoryController.Instance?.GetRepository<INotificationChannelRepository>();
                if (repository == null)
                    return new ObjectIdResponse(false);
                return repository.CreateNotificationChannel(channel);
            });
        }
        public Task<ObjectOperationResponse> RequestUpdateNotificationChannel(NotificationChannelDto channel)
        {
            return ExecuteAsync(() =>
            {
                var repository = RepositoryController.Instance?.GetRepository<INotificationChannelRepository>();
                if (repository == null)
                    return new ObjectOperationResponse(false);
                return repository.UpdateNotificationChannel(channel);
            });
        }
        public Task<ObjectOperationResponse> RequestDeleteNotificationChannel(ObjectIdRequest channelId)
        {
            return ExecuteAsync(() =>
            {
                var repository = RepositoryController.Instance?.GetRepository<INotificationChannelRepository>();
                if (repository == null)
                    return new ObjectOperationResponse(false);
                return repository.DeleteNotificationChannel(channelId);
            });
        }
    }
}
