using System;
using Scout.Platform.Foundation.Components;

namespace Scout.Platform.Domain.Units.Scopes
{
    /// <summary>
    /// Producer interface for <see cref="DomainTerminalScopes"/> class.
    /// </summary>
    public interface IDomainTerminalScopesProducer
    {
        /// <summary>
        /// Updates specified terminal scopes.
        /// </summary>
        /// <param name="terminalScopes">Updated scopes instance.</param>
        /// <returns>Operation result.</returns>
        SpfResult UpdateTerminalScopes(DomainTerminalScopes terminalScopes);

        /// <summary>
        /// Deletes specified terminal scopes.
        /// </summary>
        /// <param name="terminalId">Id of the terminal scopes to be deleted.</param>
        /// <returns>Operation result.</returns>
        SpfResult DeleteTerminalScopes(Int32 terminalId);
    }
}
