using System;
using Scout.Platform.Foundation.Components;

namespace Scout.Platform.Domain.Units.ExtraData
{
    /// <summary>
    /// Producer interface for <see cref="DomainTerminalExtraData"/> class.
    /// </summary>
    public interface IDomainTerminalExtraDataProducer
    {
        /// <summary>
        /// Updates specified terminal.
        /// </summary>
        /// <param name="domainTerminal">Updated terminal instance.</param>
        /// <returns>Operation result.</returns>
        SpfResult UpdateTerminalExtraData(DomainTerminalExtraData domainTerminal);

        /// <summary>
        /// Deletes specified terminal.
        /// </summary>
        /// <param name="terminalId">Id of the terminal to be deleted.</param>
        /// <returns>Operation result.</returns>
        SpfResult DeleteTerminalExtraData(Int32 terminalId);
    }
}
