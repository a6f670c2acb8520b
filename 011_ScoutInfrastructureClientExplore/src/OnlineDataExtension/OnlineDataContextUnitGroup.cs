/*
 * Holds a group's Guid id and display name, as readonly fields set once by the constructor.
 */
using System;

namespace Scout.Infrastructure.Client.Explorer.OnlineDataExtension
{
    public sealed class OnlineDataContextUnitGroup
    {
        public readonly Guid Id;
        public readonly string Name;

        public OnlineDataContextUnitGroup(Guid id, string name)
        {
            Id = id;
            Name = name;
        }
    }
}
