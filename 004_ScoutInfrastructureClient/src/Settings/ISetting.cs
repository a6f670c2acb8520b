using System;

namespace Scout.Infrastructure.Client.Settings
{
    /// <summary>
    /// One set of user settings, stored on the server under its type's id.
    /// </summary>
    public interface ISetting
    {
        Guid SettingId { get; }

        /// <summary>
        /// The editors work on a copy, so a cancelled edit leaves the cached settings untouched.
        /// </summary>
        ISetting Clone();
    }
}
