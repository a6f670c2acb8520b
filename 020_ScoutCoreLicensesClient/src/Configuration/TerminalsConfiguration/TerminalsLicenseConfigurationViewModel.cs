/*
 * Holds the editable state of a terminals license: the maximum terminal count and a list of
 * extensions, each with a checked flag. The constructor copies the count and starts an
 * asynchronous load. That load asks the provider for all extensions when read-only, or only
 * enabled ones when editable, and checks those whose ids appear in the configuration. SearchText
 * drives a filtered VisibleExtensions copy for display, while GetTerminalsLicenseConfiguration
 * reads the selection from the full Extensions list. The indexer and IsValid both enforce the
 * one-million cap on TerminalsMaxCount.
 */
using Scout.CoreLicenses.Infrastructure.TerminalsLicense;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Properties;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace Scout.CoreLicenses.Client.Configuration.TerminalsConfiguration
{
    public class TerminalsLicenseConfigurationViewModel : ViewModelBase
    {
        private bool _isReadOnly;
        private int _terminalsMaxCount;
        private ObservableCollection<TerminalsConfigurationExtensionViewModel> _extensions;

        /// <summary>
        /// The display subset of _extensions, rebuilt on every search change.
        /// </summary>
        private ObservableCollection<TerminalsConfigurationExtensionViewModel> _visibleExtensions;
        private string _searchText;

        public TerminalsLicenseConfigurationViewModel(TerminalsLicenseConfiguration configuration, IExtensionsInfoProvider extensionsInfoProvider, bool isReadOnly = true)
        {
            this.IsReadOnly = isReadOnly;
            this.TerminalsMaxCount = configuration.TerminalsMaxCount;
            // The load is started but not awaited, so Extensions and VisibleExtensions may still
            // be null when the constructor returns.
            this.LoadExtensions(configuration.Extensions, extensionsInfoProvider);
        }

        /// <summary>
        /// The upper bound checked by both the validation indexer and IsValid.
        /// </summary>
        public int MaximumTerminalsMaxCount
        {
            get { return 1000000; }
        }

        public int TerminalsMaxCount
        {
            get
            {
                return _terminalsMaxCount;
            }
            set
            {
                _terminalsMaxCount = value;
                RaisePropertyChanged("TerminalsMaxCount");
            }
        }

        public ObservableCollection<TerminalsConfigurationExtensionViewModel> Extensions
        {
            get
            {
                return _extensions;
            }
            set
            {
                _extensions = value;
                RaisePropertyChanged("Extensions");
            }
        }

        public ObservableCollection<TerminalsConfigurationExtensionViewModel> VisibleExtensions
        {
            get
            {
                return _visibleExtensions;
            }
            private set
            {
                _visibleExtensions = value;
                RaisePropertyChanged("VisibleExtensions");
            }
        }

        public string SearchText
        {
            get
            {
                return _searchText;
            }
            set
            {
                _searchText = value;
                RaisePropertyChanged(nameof(SearchText));
                // Every change to the text rebuilds VisibleExtensions immediately.
                FilterExtensions(value);
            }
        }

        public bool IsReadOnly
        {
            get
            {
                return _isReadOnly;
            }
            private set
            {
                _isReadOnly = value;
                RaisePropertyChanged("IsReadOnly");
            }
        }

        private void FilterExtensions(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                // Null or empty text shows a fresh copy of every loaded extension.
                this.VisibleExtensions = new ObservableCollection<TerminalsConfigurationExtensionViewModel>(Extensions);
                return;
            }

            var lowerCase = text.ToLower();
            // The match is a case-insensitive substring test, so the text "rep" matches "Fleet
            // Reports". Entries with no name never match.
            var filtered = this.Extensions.Where(x => (!string.IsNullOrEmpty(x.ExtensionName)) && x.ExtensionName.ToLower().Contains(lowerCase));
            this.VisibleExtensions = new ObservableCollection<TerminalsConfigurationExtensionViewModel>(filtered);
        }

        public TerminalsLicenseConfiguration GetTerminalsLicenseConfiguration()
        {
            // The selection is read from Extensions rather than VisibleExtensions, so checked
            // entries hidden by the current search are still kept.
            var extensions = Extensions
                .Where(extension => extension.IsChecked)
                .Select(extension => extension.ExtensionId)
                .ToList();

            return new TerminalsLicenseConfiguration
            {
                Extensions = extensions.ToArray(),
                TerminalsMaxCount = TerminalsMaxCount
            };
        }

        private async Task LoadExtensions(IEnumerable<Guid> extensions, IExtensionsInfoProvider extensionsInfoProvider)
        {
            // Duplicate ids in the stored configuration collapse here, and lookups stay
            // constant-time.
            var extensionsSet = new HashSet<Guid>(extensions);
            var loadedExtensions = new ObservableCollection<TerminalsConfigurationExtensionViewModel>();

            // In edit mode, a stored id missing from the enabled list gets no entry. That id will
            // therefore be absent from the configuration GetTerminalsLicenseConfiguration builds.
            var info = IsReadOnly
                ? await extensionsInfoProvider.GetAllExtensions()
                : await extensionsInfoProvider.GetEnabledExtensions();

            foreach (var extension in info)
            {
                var isChecked = extensionsSet.Contains(extension.ExtensionId);

                // Read-only mode lists only the selected extensions. Edit mode lists every enabled
                // extension, and its last argument lets each checkbox be changed.
                if (!IsReadOnly || isChecked)
                {
                    loadedExtensions.Add(
                      new TerminalsConfigurationExtensionViewModel(
                          extension.ExtensionId,
                          extension.ExtensionName,
                          isChecked,
                          !IsReadOnly
                      )
                  );
                }
            }

            this.Extensions = loadedExtensions;
            // Both properties start out as the same collection instance. Filtering later replaces
            // VisibleExtensions with copies.
            this.VisibleExtensions = loadedExtensions;
        }

        public override string this[string columnName]
        {
            get
            {
                // A null column name is handled like TerminalsMaxCount, so the single rule is
                // checked in both cases. For example, 1000001 returns the resource message
                // formatted with 1000000.
                if (columnName == null || columnName == "TerminalsMaxCount")
                {
                    if (this.TerminalsMaxCount > this.MaximumTerminalsMaxCount)
                    {
                        return string.Format(
                            Scout.Infrastructure.Client.Properties.Resources.Client_Configuration_TerminalsMaxCount,
                            MaximumTerminalsMaxCount
                        );
                    }
                }

                // Any other property, or a count within the limit, reports no error.
                return null;
            }
        }

        public override bool IsValid
        {
            get
            {
                // Mirrors the indexer's rule so that IsValid and per-field errors agree.
                if (this.TerminalsMaxCount > this.MaximumTerminalsMaxCount)
                    return false;

                return true;
            }
        }
    }
}
