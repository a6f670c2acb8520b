/*
 * Wraps a read-only collection of command DTOs so the list is serialized as one object. The
 * reference is stored as given and may be null.
 */
using System.Collections.Generic;

namespace Scout.Plugins.Core.CustomTerminalCommands
{
    public sealed class CustomTerminalCommandDtoCollection
    {
        public readonly IReadOnlyCollection<CustomTerminalCommandDto> CustomTerminalCommands;

        public CustomTerminalCommandDtoCollection(IReadOnlyCollection<CustomTerminalCommandDto> customTerminalCommands)
        {
            CustomTerminalCommands = customTerminalCommands;
        }
    }
}
