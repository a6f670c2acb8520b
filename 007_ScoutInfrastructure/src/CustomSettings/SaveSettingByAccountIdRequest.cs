/*
 * Pairs an account id with one client settings object, so that saving the setting can be aimed at
 * that account.
 */
namespace Scout.Infrastructure.CustomSettings
{
    public class SaveSettingByAccountIdRequest
    {
        public int AccountId { get; set; }
        public ClientSettingsDto ClientSetting { get; set; }

        public SaveSettingByAccountIdRequest(int accountId, ClientSettingsDto clientSetting)
        {
            AccountId = accountId;
            ClientSetting = clientSetting;
        }
    }
}
