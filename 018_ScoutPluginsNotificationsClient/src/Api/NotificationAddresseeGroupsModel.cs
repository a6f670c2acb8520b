/*
 * Exposes read and write operations on notification addressee groups as Tasks, through a lazily
 * created shared instance. Each method looks up INotificationAddresseeGroupRepository from
 * RepositoryController at call time, inside the delegate passed to ModelBase.ExecuteAsync, and
 * passes its argument to the repository unchanged. When the controller or the repository is
 * missing, the method returns a response constructed with false instead of calling anything.
 * Callers therefore get a result object rather than a NullReferenceException.
 */
using System;
using System.Threading.Tasks;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Repositories;
using Scout.Plugins.Core.Notifications.Api.v0.Addressees;
using Scout.Plugins.Core.ObjectOperations;

namespace Scout.Plugins.Notifications.Client.Api
{
    public class NotificationAddresseeGroupsModel : ModelBase
    {
        /// <summary>
        /// Lazy&lt;T&gt; in its default mode builds the instance once, on the first read of
        /// Instance, even when several threads read it at the same time.
        /// </summary>
        private static readonly Lazy<NotificationAddresseeGroupsModel> InstanceFactory = new Lazy<NotificationAddresseeGroupsModel>(() => new NotificationAddresseeGroupsModel());
        public static NotificationAddresseeGroupsModel Instance => InstanceFactory.Value;

        public Task<NotificationAddresseeGroupResponse> GetAddresseeGroup(ObjectIdRequest groupId)
        {
            return ExecuteAsync(() =>
            {
                // The repository is resolved on every call rather than cached, so one registered
                // after this model was created is still found.
                var repository = RepositoryController.Instance?.GetRepository<INotificationAddresseeGroupRepository>();
                if (repository == null)
                    return new NotificationAddresseeGroupResponse(false, null);
                return repository.GetAddresseeGroup(groupId);
            });
        }
        public Task<NotificationAddresseeGroupPreviewCollectionResponse> GetAddresseeGroups()
        {
            // Unlike the other methods, the ?? fallback here also covers a null returned by
            // GetAddresseeGroups itself, not only a missing controller or repository.
            return ExecuteAsync(() => RepositoryController.Instance?.GetRepository<INotificationAddresseeGroupRepository>()?.GetAddresseeGroups() ?? new NotificationAddresseeGroupPreviewCollectionResponse(false, null));
        }
        public Task<NotificationAddresseeGroupPreviewCollectionResponse> GetCompanyAddresseeGroups(ObjectIdRequest companyId)
        {
            return ExecuteAsync(() =>
            {
                var repository = RepositoryController.Instance?.GetRepository<INotificationAddresseeGroupRepository>();
                if (repository == null)
                    return new NotificationAddresseeGroupPreviewCollectionResponse(false, null);
                return repository.GetCompanyAddresseeGroups(companyId);
            });
        }
        public Task<ObjectIdResponse> RequestCreateAddresseeGroup(NotificationAddresseeGroupDto group)
        {
            return ExecuteAsync(() =>
            {
                var repository = RepositoryController.Instance?.GetRepository<INotificationAddresseeGroupRepository>();
                // Same lookup and fallback as GetAddresseeGroup. The group object goes to the
                // repository as passed, with no null check at this level.
                if (repository == null)
                    return new ObjectIdResponse(false);
                return repository.CreateAddresseeGroup(group);
            });
        }
        public Task<ObjectOperationResponse> RequestUpdateAddresseeGroup(NotificationAddresseeGroupDto group)
        {
            return ExecuteAsync(() =>
            {
                var repository = RepositoryController.Instance?.GetRepository<INotificationAddresseeGroupRepository>();
                if (repository == null)
                    return new ObjectOperationResponse(false);
                return repository.UpdateAddresseeGroup(group);
            });
        }
        public Task<ObjectOperationResponse> RequestDeleteAddresseeGroup(ObjectIdRequest groupId)
        {
            return ExecuteAsync(() =>
            {
                var repository = RepositoryController.Instance?.GetRepository<INotificationAddresseeGroupRepository>();
                if (repository == null)
                    return new ObjectOperationResponse(false);
                return repository.DeleteAddresseeGroup(groupId);
            });
        }
    }
}
