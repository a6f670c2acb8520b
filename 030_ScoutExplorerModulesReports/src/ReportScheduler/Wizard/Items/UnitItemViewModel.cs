/*
 * Represents one selectable unit, identified by UnitId, with a two-state check mark. Setters
 * ignore unchanged values, so PropertyChanged and CheckStateChanged fire only when a value
 * differs. Toggling CheckState raises PropertyChanged and then CheckStateChanged, giving listeners
 * a plain event besides binding notifications.
 */
using System;
using Scout.Infrastructure.Client;

namespace Scout.Explorer.Modules.Reports.ReportScheduler.Wizard.Items
{
    public class UnitItemViewModel : ViewModelBase
    {
        private int _unitId;
        private string _name;
        /// <summary>
        /// Plain bool, unlike the group's bool?, so a unit is never indeterminate.
        /// </summary>
        private bool _checkState;

        public int UnitId
        {
            get { return _unitId; }
            set
            {
                if (_unitId == value)
                    return;

                _unitId = value;
                RaisePropertyChanged(() => UnitId);
            }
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

        public bool CheckState
        {
            get { return _checkState; }
            set
            {
                // Without this guard, assigning the current value would still raise both
                // notifications.
                if (_checkState == value)
                    return;

                _checkState = value;
                RaisePropertyChanged(() => CheckState);
                RaiseCheckStateChanged();
            }
        }

        #region CheckStateChanged

        public event EventHandler CheckStateChanged;

        private void RaiseCheckStateChanged()
        {
            // The local copy keeps the null check and the call on the same delegate.
            var handler = CheckStateChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        #endregion
    }
}
