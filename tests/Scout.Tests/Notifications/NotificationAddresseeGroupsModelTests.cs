using System.Threading.Tasks;
using Scout.Infrastructure.Repositories;
using Scout.Plugins.Core.Notifications.Api.v0.Addressees;
using Scout.Plugins.Core.ObjectOperations;
using Scout.Plugins.Notifications.Client.Api;
using Xunit;

namespace Scout.Tests.Notifications
{
    /// <summary>
    /// The notification editor creates an addressee group through the client model, which hands it
    /// to the repository registered for the session.
    /// </summary>
    public class NotificationAddresseeGroupsModelTests
    {
        private sealed class RecordingRepository : INotificationAddresseeGroupRepository
        {
            public NotificationAddresseeGroupResponse GetAddresseeGroup(ObjectIdRequest groupId) => null;
            public NotificationAddresseeGroupPreviewCollectionResponse GetAddresseeGroups() => null;
            public NotificationAddresseeGroupPreviewCollectionResponse GetCompanyAddresseeGroups(ObjectIdRequest companyId) => null;
            public ObjectOperationResponse UpdateAddresseeGroup(NotificationAddresseeGroupDto addresseeGroup) => null;
            public ObjectOperationResponse DeleteAddresseeGroup(ObjectIdRequest addresseeGroup) => null;

            public ObjectIdResponse CreateAddresseeGroup(NotificationAddresseeGroupDto addresseeGroup) => new ObjectIdResponse(true, 42);
        }

        [Fact]
        public async Task CreateGoesToTheRegisteredRepositoryAndFailsWithoutOne()
        {
            var repository = new RecordingRepository();
            RepositoryController.Instance.RegisterRepository<INotificationAddresseeGroupRepository>(repository);
            try
            {
                var created = await NotificationAddresseeGroupsModel.Instance.RequestCreateAddresseeGroup(null);
                Assert.True(created.Result);
                Assert.Equal(42, created.Id);
            }
            finally
            {
                RepositoryController.Instance.UnRegisterRepository<INotificationAddresseeGroupRepository>();
            }

            var failed = await NotificationAddresseeGroupsModel.Instance.RequestCreateAddresseeGroup(null);
            Assert.False(failed.Result);
            Assert.Null(failed.Id);
        }
    }
}
