using Scout.Infrastructure.Repositories;

namespace Scout.Infrastructure.CustomSettings
{
    /// <summary>
    /// Reads and writes client settings at several levels.
    /// </summary>
    public interface ISettingsRepository : IRepository
    {
        /// <summary>
        /// Returns all setting according to client app info.
        /// </summary>
        /// <returns>ClientSettingsDtoCollection</returns>
        ClientSettingsDtoCollection GetAllSettings();
        /// <summary>
        /// Save multilevel client settings.
        /// </summary>
        bool SaveSettings(ClientSettingsDtoCollection settingDtosToSave);
        /// <summary>
        /// Clones(saves) multilevel client settings.
        /// </summary>
        bool CloneSettings(CloneClientSettingsRequest cloneClientSettingsRequest);
    }
}
