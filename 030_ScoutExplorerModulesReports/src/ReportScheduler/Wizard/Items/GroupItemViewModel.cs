/*
 * Represents a named group of units with a three-state check mark. Each setter compares the new
 * value with the stored one and returns early on equality, so notifications fire only on real
 * changes. Setting CheckState raises PropertyChanged first and then the plain CheckStateChanged
 * event, which lets non-binding code react to the group being ticked.
 */
using System;
using System.Collections.ObjectModel;
using Scout.Infrastructure.Client;

namespace Scout.Explorer.Modules.Reports.ReportScheduler.Wizard.Items
{
    public class GroupItemViewModel : ViewModelBase
    {
        private string _name;
        /// <summary>
        /// Nullable so the group can show checked, unchecked or indeterminate (null); the
        /// constructor starts it at false rather than null.
        /// </summary>
        private bool? _checkState;
        private ObservableCollection<UnitItemViewModel> _units;

        public GroupItemViewModel()
        {
            _checkState = false;
        }

        public string Name
        {
            get { return _name; }
            set
            {
                if (_name == value)
                    return;

                _name = value;
                RaisePropertyChanged(() => Name);
            }
        }

        public bool? CheckState
        {
            get { return _checkState; }
            set
            {
                // Lifted bool? equality treats null == null as equal, so setting null twice raises
                // nothing.
                if (_checkState == value)
                    return;

                _checkState = value;

                RaisePropertyChanged(() => CheckState);
                // Raised after PropertyChanged, so handlers already see the updated CheckState
                // through bindings.
                RaiseCheckStateChanged();
            }
        }

        public ObservableCollection<UnitItemViewModel> Units
        {
            get { return _units; }
            set
            {
                // Reference comparison only, and nothing here subscribes to the new units'
                // CheckStateChanged events.
                if (_units == value)
                    return;

                _units = value;
                RaisePropertyChanged(() => Units);
            }
        }

        #region CheckStateChanged

        public event EventHandler CheckStateChanged;

        private void RaiseCheckStateChanged()
        {
            // Copying the delegate first stops a handler removed after the null check from causing
            // a NullReferenceException.
            var handler = CheckStateChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        #endregion
    }
}
