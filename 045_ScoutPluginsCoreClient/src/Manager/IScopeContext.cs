using System;

namespace Scout.Plugins.Core.Client.Manager
{
    /// <summary>
    /// Exposes the currently selected scope and raises an event when it changes; CurrentScopeInfo
    /// may be null.
    /// </summary>
    public interface IScopeContext
    {
        /// <summary>
        /// Occurs when the value of the scope property changes
        /// </summary>
        event EventHandler<Scopes.IScopeInfo> CurrentScopeChanged;

        /// <summary>
        /// Returns current scope identifier.
        /// </summary>
        /// <remarks>
        /// If scope is not selected or not detected returns null.
        /// </remarks>
        Scopes.IScopeInfo CurrentScopeInfo { get; }
    }
}
