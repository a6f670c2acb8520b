/*
 * Holds the current scope built from a company item and tells subscribers when the company
 * changes. The constructor sets the scope silently. ChangeCompany stores the new info before
 * raising CurrentScopeChanged, so handlers that read CurrentScopeInfo already see it. A null item
 * gives a null scope.
 */
using Scout.Plugins.Core.Client.Manager;
using Scout.Plugins.Core.Client.Manager.Scopes;
using ScopeInfos;
using System;

namespace ScopeContexts
{
    class ScopeContext: IScopeContext
    {
            public ScopeContext(CompanyItemViewModel item)
            {
                CurrentScopeInfo = CreateScopeInfo(item);
            }

            public event EventHandler<IScopeInfo> CurrentScopeChanged;

            public IScopeInfo CurrentScopeInfo { get; private set; }

            public void ChangeCompany(CompanyItemViewModel item)
            {
                var newInfo = CreateScopeInfo(item);
                CurrentScopeInfo = newInfo;
                OnScopeChanges(newInfo);
            }

            private void OnScopeChanges(IScopeInfo newValue)
            {
                // Copying the delegate to a local means a handler removed on another thread after
                // the null check cannot cause a null reference.
                var handler = CurrentScopeChanged;
                if (handler != null)
                {
                    handler.Invoke(this, newValue);
                }
            }

            private static IScopeInfo CreateScopeInfo(CompanyItemViewModel item)
            {
                return item == null ? null : new CompanyScopeInfo(item);
            }
        
    }
}
