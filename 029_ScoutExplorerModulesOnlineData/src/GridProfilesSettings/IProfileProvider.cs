/*
 * Supplies a profile id and default name, and creates new grid profiles.
 */
using System;

namespace Scout.Explorer.Modules.OnlineData.GridProfilesSettings
{
    public interface IProfileProvider
    {
        GridProfile CreateProfile();

        Guid ProfileId { get; }

        string DefaultName { get; }
    }
}
