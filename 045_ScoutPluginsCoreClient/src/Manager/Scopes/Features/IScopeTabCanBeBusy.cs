using System;

namespace Scout.Plugins.Core.Client.Manager.Scopes.Features
{
    /// <summary>
    /// The IScopeTabCanBeBusy provides an interface for tabs that can change their busy state.
    /// </summary>
    public interface IScopeTabCanBeBusy
    {
        /// <summary>
        /// Gets the busy state of the tab.
        /// </summary>
        /// <value>
        /// The busy state of the tab.
        /// </value>
        ScopeTabBusyState BusyState { get; }

        /// <summary>
        /// Occurs when the busy state of the object changes.
        /// </summary>
        event EventHandler<ScopeTabBusyState> BusyChanged;
    }
}
