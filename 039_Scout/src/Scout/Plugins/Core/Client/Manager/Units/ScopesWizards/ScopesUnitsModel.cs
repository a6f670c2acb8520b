using System;
using System.Collections.Generic;
using System.Linq;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Wizards;
using Scout.Plugins.Core.Client.Units;
using Telerik.Windows.Data;
using UnitScopes;

#nullable enable
namespace Scout.Plugins.Core.Client.Manager.Units.ScopesWizards
{
    /// <summary>
    /// Units page of the unit share and move wizards: the units offered, ticked from the tab's
    /// selection; the ticked unit ids go back into the state.
    /// </summary>
    internal sealed class ScopesUnitsModel : WizardPageViewModelBase
    {
        private readonly UnitScopeState _state;

        private List<UnitViewModel> _devices;
        private QueryableCollectionView _filteredDevices;

        #region Commands
        public DelegateCommand CheckAllDevicesCommand { get; private set; }
        public DelegateCommand UncheckAllDevicesCommand { get; private set; }
        #endregion

        #region Properties
        public List<UnitViewModel> Devices
        {
            get { return _devices; }
        }
        public QueryableCollectionView FilteredDevices
        {
            get { return _filteredDevices; }
        }
        #endregion

        public ScopesUnitsModel(UnitScopeState state)
        {
            _state = state;

            CheckAllDevicesCommand = new DelegateCommand(CheckAllDevices);
            UncheckAllDevicesCommand = new DelegateCommand(UncheckAllDevices);
        }

        public sealed override void OnInit()
        {
            // Returns early when the same list is already attached, so handlers are not subscribed
            // twice on re-entry to the page.
            if (_devices == _state.Units)
            {
                return;
            }

            // Unhooks the old list before replacing it so stale units no longer change this page's
            // validity.
            if (_devices != null)
            {
                foreach (var device in _devices)
                {
                    device.PropertyChanged -= _device_PropertyChanged;
                }
            }

            _devices = _state.Units;

            if (_devices != null)
            {
                foreach (var d in _devices)
                {
                    d.PropertyChanged += _device_PropertyChanged;

                    // Restores earlier selections from the shared state; units are only ever set
                    // selected here, never cleared.
                    if (_state.SelectedUnitIds != null && _state.SelectedUnitIds.Contains(d.UnitId))
                    {
                        d.IsSelected = true;
                    }
                }

                // Validity is only recomputed when a list exists; with a null list it keeps its
                // previous value.
                IsValid = HasSelectedDevices();
            }

            // The view is rebuilt for each new list, so commands act on the current units.
            _filteredDevices = new QueryableCollectionView(_devices);

            //Inform UI to refresh both devices
            RaisePropertyChanged("Devices");
            RaisePropertyChanged("FilteredDevices");
        }

        #region Commands Logic
        private void CheckAllDevices()
        {
            CheckAll(true);
        }

        private void UncheckAllDevices()
        {
            CheckAll(false);
        }

        private void CheckAll(bool value)
        {
            if (_filteredDevices == null)
            {
                return;
            }

            // Only rows passing the current grid filter are changed; hidden units keep their
            // selection.
            foreach (UnitViewModel item in _filteredDevices)
            {
                item.IsSelected = value;
            }
        }
        #endregion

        #region Validations

        public bool HasSelectedDevices()
        {
            if (_devices != null)
            {
                return _devices.Count(unit => unit.IsSelected) > 0;
            }
            return false;
        }

        public override bool ApplyPageChanges()
        {
            // The unit tab keys its selection by unit id, so the page does too.
            _state.SelectedUnitIds = new HashSet<int>(_devices.Where(d => d.IsSelected).Select(d => d.UnitId));
            
            return true;
        }

        public override void Cancel()
        {
            //Nothing to discard
        }


        #endregion

        /// <summary>
        /// Any property change, not only selection, triggers a full recount of selected units.
        /// </summary>
        private void _device_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            IsValid = HasSelectedDevices();
        }

    }
}
