namespace Scout.Plugins.Core.Client.Manager.Licensing.BasicLicense.BindingWizard
{
    using System;

    using Scout.CoreLicenses.Infrastructure.BasicLicense;
    using Scout.Infrastructure.Client.Controls.CheckableTree;
    using Scout.Infrastructure.Devices;
    using Scout.Plugins.Core.Scopes;

    /// <summary>
    /// Context for license assignment wizard
    /// </summary>
    public class BasicWizardContext
    {
        #region Public properties

        /// <summary>
        /// Tree of available terminals
        /// </summary>
        public CheckableTreeItem[] AllItems
        {
            get;
            set;
        }

        /// <summary>
        /// Tree of assigned terminals
        /// </summary>
        public CheckableTreeItem[] SelectedItems
        {
            get;
            set;
        }


        /// <summary>
        /// Gets or sets all terminals.
        /// </summary>
        /// <value>The all terminals.</value>
        public CheckableTreeItem[] AllTerminals
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the selected terminals.
        /// </summary>
        /// <value>The selected terminals.</value>
        public CheckableTreeItem[] SelectedTerminals
        {
            get;
            set;
        }
        /// <summary>
        /// Initialy added terminals
        /// </summary>
        public DeviceId[] InitiallyAddedTerminals
        {
            get;
            set;
        }

        /// <summary>
        /// Terminals added during wizard
        /// </summary>
        public DeviceId[] AddedTerminals
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the bound terminals that are no longer assignable.
        /// </summary>
        /// <value>The wrong terminals.</value>
        public DeviceId[] WrongTerminals
        {
            get;
            set;
        }

        /// <summary>
        /// The created license configuration
        /// </summary>
        public BasicLicenseConfiguration Configuration
        {
            get;
            set;
        }

        /// <summary>
        /// The binding configuration, if any
        /// </summary>
        public BasicLicenseBindingConfiguration BindingConfiguration
        {
            get;
            set;
        }

        /// <summary>
        /// The license binding ID
        /// </summary>
        public Guid BindingId
        {
            get;
            set;
        }

        /// <summary>
        /// The license type ID
        /// </summary>
        public Guid LicenseType
        {
            get;
            set;
        }

        /// <summary>
        /// The available scopes
        /// </summary>
        public ScopeDto[] Scopes
        {
            get;
            set;
        }

        /// <summary>
        /// The license version before editing
        /// </summary>
        public int BindingVersion
        {
            get;
            set;
        }

        #endregion
    }
}
