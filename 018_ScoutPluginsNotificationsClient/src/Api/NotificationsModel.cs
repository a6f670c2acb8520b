/*
 * A lazily created singleton that fronts the notification management repository and keeps an
 * in-memory cache of notifications keyed by id. Only GetNotification reads the cache; an entry
 * older than five minutes is dropped there, and the call falls through to the repository.
 * Successful create and update calls store a copy of the notification, a successful status change
 * patches an existing entry, and a successful delete removes one. Logout and Refresh empty the
 * cache, and every cache access takes one shared lock. Each public method hands its body to
 * ExecuteAsync from ModelBase and returns an unsuccessful response when no repository is
 * available.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Authorization;
using Scout.Infrastructure.Repositories;
using Scout.Plugins.Core.Notifications.Api.v0.Notifications;
using Scout.Plugins.Core.ObjectOperations;

namespace Scout.Plugins.Notifications.Client.Api
{
    public class NotificationsModel : ModelBase
    {
        /// <summary>
        /// The Lazy at the end of the class creates the instance on first access, so the logout
        /// subscription in the constructor is made only once.
        /// </summary>
        public static NotificationsModel Instance
        {
            get { return InstanceFactory?.Value; }
        }

        /// <summary>
        /// Pairs a notification with the local time it was stored, which GetNotification compares
        /// against _cacheLifeTime.
        /// </summary>
        private class NotiicationCacheItem
        {
            public readonly NotificationDto Notification;
            public readonly DateTime TimestampLocal;

            public NotiicationCacheItem(NotificationDto notification, DateTime timestampLocal)
            {
                Notification = notification;
                TimestampLocal = timestampLocal;
            }
        }

        /// <summary>
        /// Keyed by NotificationId; each read and write of it happens inside a lock on
        /// _clientCacheLock.
        /// </summary>
        private readonly Dictionary<int, NotiicationCacheItem> _clientCache = new Dictionary<int, NotiicationCacheItem>();
        private readonly object _clientCacheLock = new object();

        /// <summary>
        /// An entry counts as stale only when its age is strictly greater than this: one read 5 min
        /// 1 s after storing is removed, and one read at exactly 5 min is still served.
        /// </summary>
        private readonly TimeSpan _cacheLifeTime = TimeSpan.FromMinutes(5);

        private NotificationsModel()
        {
            // Emptying the cache on logout keeps notifications cached during one session from
            // being returned after that session ends.
            AuthorizationController.Instance.LogoutRequestedEvent += OnLogoutEvent;
        }

        private void OnLogoutEvent(object sender, LogoutEventArgs e)
        {
            ClearCache();
        }

        private void ClearCache()
        {
            lock (_clientCacheLock)
            {
                _clientCache.Clear();
            }
        }

        /// <summary>
        /// Only empties the cache and resolves to true; later GetNotification calls then go to the
        /// repository.
        /// </summary>
        public Task<bool> Refresh()
        {
            return ExecuteAsync(
                delegate
                {
                    ClearCache();
                    return true;
                });
        }

        public Task<NotificationPreviewRoleCollectionResponse> GetNotificationRoles()
        {
            return ExecuteAsync(
                delegate
                {
                    // Null when either the controller or a registered repository is missing; the
                    // method then returns an unsuccessful response without throwing.
                    var repository = RepositoryController.Instance?.GetRepository<INotificationManagementRepository>();
                    if (repository == null)
                        return new NotificationPreviewRoleCollectionResponse(false, null, null);

                    return repository.GetNotificationRoles();
                });
        }


        public Task<NotificationResponse> GetNotification(ObjectIdRequest request)
        {
            return ExecuteAsync(
                delegate
                {
                    var repository = RepositoryController.Instance?.GetRepository<INotificationManagementRepository>();
                    // A null request also gets a failure response before the cache is touched,
                    // since request.Id would be needed for the lookup.
                    if (repository == null || request == null)
                        return new NotificationResponse(false, null, null);

                    lock (_clientCacheLock)
                    {
                        if (_clientCache.TryGetValue(request.Id, out NotiicationCacheItem item) && item != null)
                        {
                            // A stale entry is removed and the lookup falls through to the
                            // repository call below.
                            if (DateTime.Now - item.TimestampLocal > _cacheLifeTime)
                                _clientCache.Remove(request.Id);
                            else
                            {
                                var cached = item.Notification;
                                // Returns a new NotificationDto built from the cached fields
                                // rather than the cached object itself.
                                var copy = new NotificationDto(cached.NotificationId, cached.Name, cached.IsEnabled, cached.Trigger, cached.Scenario);
                                return new NotificationResponse(true, copy, null);
                            }
                        }
                    }

                    // Runs outside the lock, and its result is not stored, so only writes made
                    // through this model fill the cache.
                    return repository.GetNotification(request);
                });
        }


        public Task<ObjectOperationResponse> RequestSetNotificationStatus(NotificationStatusRequest request)
        {
            return ExecuteAsync(
                delegate
                {
                    var repository = RepositoryController.Instance?.GetRepository<INotificationManagementRepository>();
                    if (repository == null)
                        return new ObjectOperationResponse(false);

                    // The request is passed on even when null; the cache is touched only for a
                    // successful response with a non-null request.
                    var response = repository.SetNotificationStatus(request);
                    if (response?.Result == true && request != null)
                    {
                        lock (_clientCacheLock)
                        {
                            if (_clientCache.TryGetValue(request.NotificationId, out NotiicationCacheItem item) && item != null)
                            {
                                var old = item.Notification;
                                // Only IsEnabled changes. The entry gets a new timestamp, so its
                                // five-minute lifetime restarts. A notification that is not
                                // already cached is not added here.
                                var patch = new NotificationDto(old.NotificationId, old.Name, request.IsEnabled, old.Trigger, old.Scenario);

                                _clientCache[old.NotificationId] = new NotiicationCacheItem(patch, DateTime.Now);
                            }
                        }
                    }

                    return response;
                });
        }


        public Task<ObjectIdResponse> RequestCreateNotification(NotificationDto notification)
        {
            return ExecuteAsync(
                delegate
                {
                    var repository = RepositoryController.Instance?.GetRepository<INotificationManagementRepository>();
                    if (repository == null)
                        return new ObjectIdResponse(false, null);

                    var response = repository.CreateNotification(notification);
                    // The entry is keyed by the id the server assigned; for example, a returned Id
                    // of 42 stores entry 42 with the submitted name, state, trigger and scenario.
                    if (response?.Id != null && notification != null)
                    {
                        lock (_clientCacheLock)
                        {
                            // A new DTO is stored so that it carries the assigned id, which the
                            // submitted object may not have.
                            var clientCopy = new NotificationDto(response.Id.Value, notification.Name, notification.IsEnabled, notification.Trigger, notification.Scenario);

                            _clientCache[response.Id.Value] = new NotiicationCacheItem(clientCopy, DateTime.Now);
                        }
                    }

                    return response;
                });
        }


        public Task<ObjectOperationResponse> RequestUpdateNotification(NotificationDto notification)
        {
            return ExecuteAsync(
                delegate
                {
                    var repository = RepositoryController.Instance?.GetRepository<INotificationManagementRepository>();
                    if (repository == null)
                        return new ObjectOperationResponse(false);

                    var response = repository.UpdateNotification(notification);
                    if (response?.Result == true && notification != null)
                    {
                        lock (_clientCacheLock)
                        {
                            // Adds a new entry or replaces an existing one for this id with a
                            // fresh timestamp.
                            var clientCopy = new NotificationDto(notification.NotificationId, notification.Name, notification.IsEnabled, notification.Trigger, notification.Scenario);

                            _clientCache[notification.NotificationId] = new NotiicationCacheItem(clientCopy, DateTime.Now);
                        }
                    }

                    return response;
                });
        }


        public Task<ObjectOperationResponse> RequestDeleteNotification(ObjectIdRequest notificationId)
        {
            return ExecuteAsync(
                delegate
                {
                    var repository = RepositoryController.Instance?.GetRepository<INotificationManagementRepository>();
                    if (repository == null)
                        return new ObjectOperationResponse(false);

                    var response = repository.DeleteNotification(notificationId);
                    if (response?.Result == true && notificationId != null)
                    {
                        lock (_clientCacheLock)
                        {
                            // Removing an id that is not cached does nothing.
                            _clientCache.Remove(notificationId.Id);
                        }
                    }

                    return response;
                });
        }


        /// <summary>
        /// Lazy with the default mode is thread-safe, so concurrent first accesses still construct
        /// a single instance.
        /// </summary>
        private static readonly Lazy<NotificationsModel> InstanceFactory = new Lazy<NotificationsModel>(() => new NotificationsModel());
    }
}
