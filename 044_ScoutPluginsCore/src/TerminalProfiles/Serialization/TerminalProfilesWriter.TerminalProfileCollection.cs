/*
 * Writes a profile collection as a nullable array whose items go through WriteTerminalProfileDto,
 * in the order ReadTerminalProfileDtoCollection reads them back.
 */
using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.TerminalProfiles.Serialization
{
    public partial class TerminalProfilesWriter
    {
        /// <summary>
        /// Сериализовать коллекцию профилей управления терминалами(передаётся по сети).
        /// </summary>
        private void WriteTerminalProfileDtoCollection(SerializationStream stream, TerminalProfileDtoCollection data)
        {
            stream.WriteNullableArray
                (
                    data.TerminalProfiles,
                    WriteTerminalProfileDto
                );
        }
    }
}
