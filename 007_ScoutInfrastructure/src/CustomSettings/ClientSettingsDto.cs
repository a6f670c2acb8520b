/*
 * Settings blob tagged with the Guid of its settings type, plus an array wrapper for serializing
 * several at once.
 */
using System;

namespace Scout.Infrastructure.CustomSettings
{
    public class ClientSettingsDtoCollection
    {
        public ClientSettingsDto[] ClientSettings;
    }

    public class ClientSettingsDto
    {
        public Guid SettingsTypeId { get; set; }
        public byte[] Data { get; set; }
    }
}
