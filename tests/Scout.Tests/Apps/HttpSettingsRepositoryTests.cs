using System;
using Scout.Infrastructure.CustomSettings;
using Scout.Infrastructure.CustomSettings.Serialization;
using Scout.Infrastructure.Net.ScoutHttp;
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.CoreHttpRepositories;
using Scout.Plugins.Core.ObjectOperations;
using Scout.Plugins.Core.ObjectOperations.Serialization;
using Xunit;

namespace Scout.Tests.Apps
{
    /// <summary>
    /// The user's client settings are loaded from and saved to the server by
    /// HttpSettingsRepository; a failing server gives no settings and an unsaved answer.
    /// </summary>
    public class HttpSettingsRepositoryTests
    {
        [Fact]
        public void SettingsAreLoadedAndSaved()
        {
            var typeId = Guid.NewGuid();
            var stored = new ClientSettingsDtoCollection { ClientSettings = new[] { new ClientSettingsDto { SettingsTypeId = typeId, Data = new byte[] { 4, 2 } } } };
            ClientSettingsDtoCollection saved = null;
            using (var server = new HttpPackageRepositoryTests.PackageServer((path, body) =>
            {
                if (path == "/V0/client_settings/R/")
                    return CustomSerializer.Instance.SerializeBase64<ClientSettingsDtoCollection>(new ClientSettingsDtoWriter(), stored);
                if (path == "/V0/client_settings/W/save")
                {
                    saved = CustomSerializer.Instance.Deserialize<ClientSettingsDtoCollection>(new ClientSettingsDtoReader(), body);
                    return CustomSerializer.Instance.SerializeBase64<ObjectOperationResponse>(new ObjectOperationsWriter(), new ObjectOperationResponse(true));
                }
                return null;
            }))
            {
                var repository = new HttpSettingsRepository(new ScoutHttpConnection(new Uri(server.Address), false));

                var loaded = repository.GetAllSettings();
                Assert.Equal(typeId, loaded.ClientSettings[0].SettingsTypeId);
                Assert.Equal(new byte[] { 4, 2 }, loaded.ClientSettings[0].Data);

                loaded.ClientSettings[0].Data = new byte[] { 7 };
                Assert.True(repository.SaveSettings(loaded));
                Assert.Equal(typeId, saved.ClientSettings[0].SettingsTypeId);
                Assert.Equal(new byte[] { 7 }, saved.ClientSettings[0].Data);
            }
        }

        [Fact]
        public void ServerErrorGivesNoSettingsAndNoSave()
        {
            using (var server = new HttpPackageRepositoryTests.PackageServer((path, body) => null, 500))
            {
                var repository = new HttpSettingsRepository(new ScoutHttpConnection(new Uri(server.Address), false));

                Assert.Empty(repository.GetAllSettings().ClientSettings);
                Assert.False(repository.SaveSettings(new ClientSettingsDtoCollection { ClientSettings = new ClientSettingsDto[0] }));
            }
        }
    }
}
