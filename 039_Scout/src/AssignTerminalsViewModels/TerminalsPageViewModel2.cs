/*
 * A wizard page's view model that lets the user choose units from the shared assignment context.
 * OnInit takes the context's Units list and moves the PropertyChanged subscriptions from the old
 * list to the new one. It also preselects units whose TerminalId is among the context's existing
 * device ids and wraps the list in a QueryableCollectionView for binding. Every unit property
 * change recomputes IsValid, so the page is valid only while at least one unit is selected.
 * ApplyPageChanges writes the selected ids back to the context, and the check-all commands act on
 * the items the view exposes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Wizards;
using Scout.Plugins.Core.Client.Units;
using Telerik.Windows.Data;

namespace AssignTerminalsViewModels
{
    internal sealed class TerminalsPageViewModel2 : WizardPageViewModelBase
    {
        /// <summary>
        /// Shared context that supplies the units and existing ids and receives the final
        /// selection.
        /// </summary>
        private readonly AssignWizards.AssignContext _createCompanyViewModel;

        public TerminalsPageViewModel2(AssignWizards.AssignContext createCompanyViewModel)
        {
            _createCompanyViewModel = createCompanyViewModel;

            CheckAllDevicesCommand = new DelegateCommand(CheckAllDevices);
            UncheckAllDevicesCommand = new DelegateCommand(UncheckAllDevices);
        }

        public DelegateCommand CheckAllDevicesCommand { get; private set; }
        public DelegateCommand UncheckAllDevicesCommand { get; private set; }

        public List<UnitViewModel> Devices
        {
            get { return _devices; }
        }

        public QueryableCollectionView FilteredDevices
        {
            get { return _filteredDevices; }
        }

        private List<UnitViewModel> _devices;
        private QueryableCollectionView _filteredDevices;
        
        public sealed override void OnInit()
        {
            // When the page is entered again with the same list instance, the current selections
            // and view are kept, and handlers are not subscribed a second time.
            if (_devices == _createCompanyViewModel.Units)
                return;
            // Detach from the previous list so its units no longer drive IsValid.
            if (_devices != null)
            {
                foreach (var device in _devices)
                {
                    device.PropertyChanged -= OnDevicePropertyChanged;
                }
            }
            _devices = _createCompanyViewModel.Units;
            if (_devices != null)
            {
                foreach (var device in _devices)
                {
                    device.PropertyChanged += OnDevicePropertyChanged;

                    // Preselection only sets true: a unit that is already selected but not in the
                    // existing ids stays selected.
                    if(_createCompanyViewModel.GetExistingDevicesIds().Contains(device.TerminalId))
                    {
                        device.IsSelected = true;
                    }
                }

                // Evaluated after the loop so that a list with no preselected units marks the page
                // invalid even though no unit raised PropertyChanged.
                IsValid = HasSelectedDevices();
            }

            _filteredDevices = new QueryableCollectionView(_devices);
            // Both properties are raised so bindings pick up the new list and the new view.
            RaisePropertyChanged(@"Devices");
            RaisePropertyChanged(@"FilteredDevices");
        }

        public bool HasSelectedDevices()
        {
            // False for a null list or when no unit is selected.
            return _devices != null && _devices.Count(item => item.IsSelected) > 0;
        }

        public override bool ApplyPageChanges()
        {
            // A selected unit without a Terminal contributes 0 instead of its TerminalId, and the
            // HashSet collapses duplicates. For example, three selected units where two lack a
            // Terminal yield {id, 0}.
            _createCompanyViewModel.SetSelectedDevicesIds(new HashSet<int>(_devices.Where(d => d.IsSelected)
                                                                                        .Select(d =>
                                                                                                {
                                                                                                    return d.Terminal != null
                                                                                                               ? d.TerminalId
                                                                                                               : 0;
                                                                                                })));

            // Always reports success, so the wizard can move on once the page is valid.
            return true;
        }

        public override void Cancel()
        {
        }

        private void ToggleAllDevicesCheckStatus(bool isChecked)
        {
            // No view exists before the first OnInit.
            if (_filteredDevices == null)
                return;
            // Enumerates the view rather than the raw list, so only the items the view currently
            // exposes are changed.
            foreach (UnitViewModel t in _filteredDevices)
            {
                t.IsSelected = isChecked;
            }
        }

        private void OnDevicePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any property change on any unit, not only IsSelected, triggers a full recount.
            IsValid = HasSelectedDevices();
        }

        private void CheckAllDevices()
        {
            ToggleAllDevicesCheckStatus(true);
        }

        private void UncheckAllDevices()
        {
            ToggleAllDevicesCheckStatus(false);
        }
    }
}
