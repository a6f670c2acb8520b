/*
 * Reads a profile collection as a nullable array whose items are each read by
 * ReadTerminalProfileDto, mirroring WriteTerminalProfileDtoCollection item for item.
 */
using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.TerminalProfiles.Serialization
{
    public partial class TerminalProfilesReader
    {
        /// <summary>
        /// Десериализовать коллекцию профилей управления терминалами(передаётся по сети).
        /// </summary>
        private TerminalProfileDtoCollection ReadTerminalProfileDtoCollection(DeserializationStream stream)
        {
            var profiles = stream.ReadNullableArray
                (
                    ReadTerminalProfileDto
                );

            return new TerminalProfileDtoCollection
            {
                TerminalProfiles = profiles
            };
        }
    }
}
