/*
 * Result wrapper holding a success flag and the profile maps, both readonly fields set once with
 * nothing tying them together.
 */
using System.Collections.Generic;

namespace Scout.Plugins.Core.AccessProfiles
{
    public class AccessProfileMapDtoCollection
    {
        public readonly bool IsSuccess;

        public readonly IReadOnlyList<AccessProfileMapDto> ProfileMaps;

        public AccessProfileMapDtoCollection(bool isSuccess, IReadOnlyList<AccessProfileMapDto> maps)
        {
            IsSuccess = isSuccess;
            ProfileMaps = maps;
        }
    }
}
