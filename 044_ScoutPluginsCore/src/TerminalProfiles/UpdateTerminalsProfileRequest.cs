/*
 * Asks for one terminal profile to be applied to each listed terminal id; the writer sends the
 * profile before the ids.
 */
using System.Diagnostics.CodeAnalysis;

namespace Scout.Plugins.Core.TerminalProfiles
{
    [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly", Justification = "Стандартная модель отправки данных в веб-клиент.")]
    public class UpdateTerminalsProfileRequest
    {
        public int[] TerminalIds { get; set; }
        public TerminalProfileDto TerminalProfile { get; set; }
    }
}
