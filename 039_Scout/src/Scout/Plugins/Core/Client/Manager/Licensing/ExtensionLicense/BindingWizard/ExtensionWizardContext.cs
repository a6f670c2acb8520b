/*
 * Holds the mutable state of the extension licence binding wizard: the selected scope, the unit
 * and employee tree items and selections, the id lists, and the licence and binding configuration
 * with its identity and available scopes. It has no logic, so consistency between these values is
 * left entirely to the code that reads and writes them.
 */
namespace Scout.Plugins.Core.Client.Manager.Licensing.ExtensionLicense.BindingWizard
{
    using System;
    using System.ComponentModel.Composition;
    using Scout.Infrastructure.Client.Controls.CheckableTree;
    using Manager.Properties;
    using Plugins.Core.Scopes;
    using Scout.CoreLicenses.Infrastructure.ExtensionsLicense;
    using Scout.Infrastructure.Client;

    public class ExtensionWizardContext
    {
        public int SelectedScopeId { get; set; }

        /// <summary>
        /// Units and employees each have paired item arrays, a licensable flag, and int id arrays.
        /// Nothing here keeps these in step, so whoever fills them must.
        /// </summary>
        public CheckableTreeItem[] AllUnitItems { get; set; }

        public CheckableTreeItem[] SelectedUnitItems { get; set; }

        public bool CanUnitsBeLicensed { get; set; }

        public CheckableTreeItem[] AllUnits { get; set; }

        public CheckableTreeItem[] SelectedUnits { get; set; }

        public int[] InitiallyAddedUnits { get; set; }

        public int[] AddedUnits { get; set; }

        public int[] WrongUnits { get; set; }

        public CheckableTreeItem[] AllEmployeeItems { get; set; }

        public CheckableTreeItem[] SelectedEmployeeItems { get; set; }

        public bool CanEmployeesBeLicensed { get; set; }

        public CheckableTreeItem[] AllEmployees { get; set; }

        public CheckableTreeItem[] SelectedEmployees { get; set; }

        public int[] AddedEmployees { get; set; }

        public int[] WrongEmployees { get; set; }

        public ExtensionsLicenseBindingConfiguration BindingConfiguration { get; set; }

        public ExtensionsLicenseConfiguration Configuration { get; set; }

        public Guid BindingId { get; set; }

        public Guid LicenseType { get; set; }

        public ScopeDto[] Scopes { get; set; }

        public int LicenseVersion { get; set; }
    }
}
