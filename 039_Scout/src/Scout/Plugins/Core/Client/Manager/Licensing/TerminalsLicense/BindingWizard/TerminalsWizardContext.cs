/*
 * Shared state for the terminals binding wizard: scope and tree selections, the terminal device
 * lists the finish page diffs and updates, the binding configuration and the license identifiers.
 * Every member is a plain settable property with no checks, so any array may be null until
 * something assigns it.
 */
namespace Scout.Plugins.Core.Client.Manager.Licensing.TerminalsLicense.BindingWizard
{
    using System;

    using Scout.CoreLicenses.Infrastructure.TerminalsLicense;
    using Scout.Infrastructure.Client.Controls.CheckableTree;
    using Scout.Infrastructure.Devices;
    using Scout.Plugins.Core.Scopes;


    public class TerminalsWizardContext
    {
        public int SelectedScopeId { get; set; }

        public CheckableTreeItem[] AllItems { get; set; }

        public CheckableTreeItem[] SelectedItems { get; set; }

        public CheckableTreeItem[] AllTerminals { get; set; }

        public CheckableTreeItem[] SelectedTerminals { get; set; }

        /// <summary>
        /// This is the baseline that AddedTerminals is diffed against, and it is replaced with the
        /// sent list after a successful send.
        /// </summary>
        public DeviceId[] InitiallyAddedTerminals { get; set; }

        public DeviceId[] AddedTerminals { get; set; }

        public DeviceId[] WrongTerminals { get; set; }

        public TerminalsLicenseBindingConfiguration BindingConfiguration { get; set; }

        public TerminalsLicenseConfiguration Configuration { get; set; }

        public Guid BindingId { get; set; }

        public Guid LicenseType { get; set; }

        public ScopeDto[] Scopes { get; set; }

        public int LicenseVersion { get; set; }
    }
}
