/*
 * Bit flags for terminal configuration access levels, each a distinct power of two; Any combines
 * all five roles.
 */
using System;

namespace Scout.Platform.Domain.Units.ExtraData
{
    [Flags]
    public enum DomainTerminalConfigAccessType : byte
    {
        Unknown = 0,
        Reader = 1,
        Member = 2,
        Editor = 4,
        Owner = 8,
        Administrator = 16,

        Any = Reader | Member | Editor | Owner | Administrator,
        AdministratorOwner = Owner | Administrator,
    }
}
