using System;
using Scout.Platform.Foundation.Components;

namespace Scout.Platform.Domain.Units
{
    /// <summary>
    /// Single-terminal writes keyed by terminal id. Each operation reports its outcome through
    /// SpfResult.
    /// </summary>
    public interface IDomainTerminalProducer
    {
        /// <summary>
        /// Updates specified terminal.
        /// </summary>
        /// <param name="domainTerminal">Updated terminal instance.</param>
        /// <returns>Operation result.</returns>
        SpfResult UpdateTerminal(DomainTerminal domainTerminal);

        /// <summary>
        /// Deletes specified terminal.
        /// </summary>
        /// <param name="terminalId">Id of the terminal to be deleted.</param>
        /// <returns>Operation result.</returns>
        SpfResult DeleteTerminal(Int32 terminalId);
    }
}
