using System;
using System.Collections.Generic;
using Scout.Licensing.Client.LicenseConfiguration.BindingConfiguration;

namespace Scout.Licensing.Client.LicenseConfiguration
{
    /// <summary>
    /// Controller class that manages license configuration editors.
    /// </summary>
    public class LicenseConfigurationViewController
    {
        /// <summary>
        /// Lazy&lt;T&gt; with the default mode is thread-safe, so concurrent first reads of
        /// Instance still build only one controller; later reads return that same object.
        /// </summary>
        private static readonly Lazy<LicenseConfigurationViewController> _instance = new Lazy<LicenseConfigurationViewController>(() => new LicenseConfigurationViewController());

        /// <summary>
        /// Gets the singleton instance of the LicenseConfigurationViewController.
        /// </summary>
        public static LicenseConfigurationViewController Instance
        {
            get { return _instance.Value; }
        }

        /// <summary>
        /// Each type id maps to at most one editor. The dictionaries are not locked, so
        /// registration and lookup from several threads at once is not guarded here.
        /// </summary>
        private readonly Dictionary<Guid, ILicenseConfigurationEditor> _configurationEditors;
        private readonly Dictionary<Guid, ILicenseBindingConfigurationEditor> _bindingConfigurationEditors;

        /// <summary>
        /// Initializes a new instance of the LicenseConfigurationViewController class.
        /// </summary>
        public LicenseConfigurationViewController()
        {
            _configurationEditors = new Dictionary<Guid, ILicenseConfigurationEditor>();
            _bindingConfigurationEditors = new Dictionary<Guid, ILicenseBindingConfigurationEditor>();
        }

        /// <summary>
        /// Registers a configuration editor for a specific core license type.
        /// </summary>
        /// <param name="coreLicenseTypeId">The unique identifier of the core license type.</param>
        /// <param name="editor">The configuration editor to register.</param>
        public void RegisterConfigurationEditor(Guid coreLicenseTypeId, ILicenseConfigurationEditor editor)
        {
            // Indexer assignment replaces an earlier editor for the same id instead of throwing,
            // so the last add-in to register wins. A null editor is stored and later returned by
            // GetConfigurationEditor as if unregistered.
            _configurationEditors[coreLicenseTypeId] = editor;
        }

        /// <summary>
        /// Unregisters the configuration editor for a specific core license type.
        /// </summary>
        /// <param name="coreLicenseTypeId">The unique identifier of the core license type.</param>
        public void UnregisterConfigurationEditor(Guid coreLicenseTypeId)
        {
            // Removing an id that was never registered is a no-op, so unregistering twice is
            // harmless.
            if (_configurationEditors.ContainsKey(coreLicenseTypeId))
            {
                _configurationEditors.Remove(coreLicenseTypeId);
            }
        }

        /// <summary>
        /// Gets the configuration editor for a specific core license type.
        /// </summary>
        /// <param name="coreLicenseTypeId">The unique identifier of the core license type.</param>
        /// <returns>The configuration editor, or null if not registered.</returns>
        public ILicenseConfigurationEditor GetConfigurationEditor(Guid coreLicenseTypeId)
        {
            ILicenseConfigurationEditor editor;
            // An unknown id yields null rather than KeyNotFoundException; callers must check for
            // null.
            return _configurationEditors.TryGetValue(coreLicenseTypeId, out editor) ? editor : null;
        }

        /// <summary>
        /// Registers a binding configuration editor for a specific license type.
        /// </summary>
        /// <param name="licenseTypeId">The unique identifier of the license type.</param>
        /// <param name="editor">The binding configuration editor to register.</param>
        public void RegisterBindingConfigurationEditor(Guid licenseTypeId, ILicenseBindingConfigurationEditor editor)
        {
            // Same last-writer-wins rule as RegisterConfigurationEditor, but in a separate map, so
            // one id can hold both a configuration editor and a binding editor.
            _bindingConfigurationEditors[licenseTypeId] = editor;
        }

        /// <summary>
        /// Unregisters the binding configuration editor for a specific license type.
        /// </summary>
        /// <param name="licenseTypeId">The unique identifier of the license type.</param>
        public void UnregisterBindingConfigurationEditor(Guid licenseTypeId)
        {
            if (_bindingConfigurationEditors.ContainsKey(licenseTypeId))
            {
                _bindingConfigurationEditors.Remove(licenseTypeId);
            }
        }

        /// <summary>
        /// Gets the binding configuration editor for a specific license type.
        /// </summary>
        /// <param name="licenseTypeId">The unique identifier of the license type.</param>
        /// <returns>The binding configuration editor, or null if not registered.</returns>
        public ILicenseBindingConfigurationEditor GetBindingConfigurationEditor(Guid licenseTypeId)
        {
            ILicenseBindingConfigurationEditor editor;
            // Returns null for an unregistered id, matching GetConfigurationEditor.
            return _bindingConfigurationEditors.TryGetValue(licenseTypeId, out editor) ? editor : null;
        }
    }
}
