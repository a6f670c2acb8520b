/*
 * Carries state shared with wizard pages such as the welcome page, which reads Scopes and
 * SelectedScopeId and adds its tree to AllItems. The constructor starts AllItems as an empty list
 * and AddedUnitsIds as an empty array, while Scopes and SelectedUnitsIds stay null until assigned.
 */
using System.Collections.Generic;

using Scout.Infrastructure.Client.Controls.CheckableTree;
using Scout.Infrastructure.Client.Wizards;
using Scout.Plugins.Core.Scopes;

namespace Scout.Plugins.Core.Client.Manager.Employees.DriverBindingWizard
{
    public class EmployeeBindingWizardContext 
    {
        public EmployeeBindingWizardContext()
        {
            AllItems = new List<CheckableTreeItem>();
            AddedUnitsIds = new int[0];
        }

        public int DriverId { get; set; }

        public int[] AddedUnitsIds { get; set; }

        public ScopeDto[] Scopes { get; set; }

        public int SelectedScopeId { get; set; }

        public List<CheckableTreeItem> AllItems { get; set; }

        public int[] SelectedUnitsIds { get; set; }
    }
}
