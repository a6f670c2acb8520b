using Scout.Infrastructure.Authorization;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Accounts;
using Scout.Plugins.Core.Accounts.Serialization;
using Xunit;

namespace Scout.Tests.PluginsCore
{
    /// <summary>
    /// Account previews written by AccountsWriter and read by AccountsReader, as the scopes
    /// repository passes them.
    /// </summary>
    public class AccountsReaderTests
    {
        [Fact]
        public void AccountPreview_KeepsLoginAndNameApart()
        {
            var previews = new AccountPreviewCollectionDto(true, new[] { new AccountPreviewDto(7, "Ivan Petrov", "ipetrov", AccountType.Administrator) });

            var serialized = CustomSerializer.Instance.Serialize<AccountPreviewCollectionDto>(new AccountsWriter(), previews);
            var read = CustomSerializer.Instance.Deserialize<AccountPreviewCollectionDto>(new AccountsReader(), serialized);

            var account = Assert.Single(read.Accounts);
            Assert.Equal("Ivan Petrov", account.Name);
            Assert.Equal("ipetrov", account.Login);
        }
    }
}
