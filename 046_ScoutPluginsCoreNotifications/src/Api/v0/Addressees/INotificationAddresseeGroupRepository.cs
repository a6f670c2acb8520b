/*
 * Defines the operations on notification addressee groups. A single group, fetched by id, comes
 * back in full, while lists come back as preview collections, either of all groups or of one
 * company's groups by id. Create returns the new object's id, and update and delete return an
 * operation result.
 */
using Scout.Plugins.Core.ObjectOperations;
using Scout.Infrastructure.Repositories;

namespace Scout.Plugins.Core.Notifications.Api.v0.Addressees
{
    /// <summary>
    ///   Provides access to notification addressee groups.
    /// </summary>
    public interface INotificationAddresseeGroupRepository : IRepository
    {
        #region Members

        NotificationAddresseeGroupResponse GetAddresseeGroup(ObjectIdRequest groupId);

        NotificationAddresseeGroupPreviewCollectionResponse GetAddresseeGroups();

        NotificationAddresseeGroupPreviewCollectionResponse GetCompanyAddresseeGroups(ObjectIdRequest companyId);

        ObjectIdResponse CreateAddresseeGroup(NotificationAddresseeGroupDto addresseeGroup);

        ObjectOperationResponse UpdateAddresseeGroup(NotificationAddresseeGroupDto addresseeGroup);

        ObjectOperationResponse DeleteAddresseeGroup(ObjectIdRequest addresseeGroup);

        #endregion
    }
}
