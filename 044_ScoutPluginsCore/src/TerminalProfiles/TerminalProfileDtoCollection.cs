/*
 * Wraps an array of terminal profiles so it can be sent as one message through the profile reader
 * and writer.
 */
using System.Diagnostics.CodeAnalysis;

namespace Scout.Plugins.Core.TerminalProfiles
{
    /// <summary>
    /// Коллекция профилей управления терминалами(передаётся по сети).
    /// </summary>
    public class TerminalProfileDtoCollection
    {
        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly", Justification = "Стандартная модель отправки данных в веб-клиент.")]
        public TerminalProfileDto[] TerminalProfiles { get; set; }
    }
}
