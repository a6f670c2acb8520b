/*
 * Event data for a tree selection change: the newly selected item plus the list of its parent
 * scopes, both set in the constructor and exposed with private setters.
 */
using System;
using System.Collections.Generic;

namespace Scout.Plugins.Core.Client.Manager.Scopes
{
    public class ScopesTreeStateEventArgs : EventArgs
    {
        public ScopesTreeStateEventArgs(CompanyItemViewModel newSelection, List<CompanyItemViewModel> allParentScopes)
        {
            Selected = newSelection;
            AllParentScopes = allParentScopes;
        }

        public CompanyItemViewModel Selected { get; private set; }

        public List<CompanyItemViewModel> AllParentScopes { get; private set; }
    }
}
