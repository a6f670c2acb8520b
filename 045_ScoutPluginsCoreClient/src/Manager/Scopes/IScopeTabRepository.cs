/*
 * A repository of scope tabs. Tabs are registered by info and unregistered by Guid, with an event
 * for each kind of change.
 */
using System;
using Scout.Infrastructure.Repositories;

namespace Scout.Plugins.Core.Client.Manager.Scopes
{
    public interface IScopeTabRepository : IRepository
    {
        bool RegisterTab(ScopeTabInfo info);
        void UnregisterTab(Guid id);
        ScopeTabInfo[] GetAllTabs();

        event EventHandler<ScopeTabInfo> TabRegistered;
        event EventHandler<ScopeTabInfo> TabUnregistered;
    }
}
