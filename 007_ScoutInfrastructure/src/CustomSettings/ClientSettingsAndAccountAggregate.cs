/*
 * Bundles a settings-type id and its raw byte data with an account id, which only the constructor
 * can set.
 */
using System;

namespace Scout.Infrastructure.CustomSettings
{
    public class ClientSettingsAndAccountAggregate
    {
        public Guid SettingsTypeId { get; set; }
        public byte[] Data { get; set; }
        public int AccountId { get; private set; }
        public ClientSettingsAndAccountAggregate(Guid settingsTypeId, byte[] data, int accountId)
        {
            SettingsTypeId = settingsTypeId;
            Data = data;
            AccountId = accountId;
        }
    }
}
