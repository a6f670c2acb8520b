/*
 * Extends a driver-token view model with a RemoveCommand that, when executed, raises OnRemove with
 * this wrapper as sender; it removes nothing itself, leaving that to subscribers.
 */
using System;

using Scout.Infrastructure.Client.Commands;
using Scout.Plugins.Core.Client.DriverTokens;
using Scout.Plugins.Core.Drivers;

namespace Scout.Plugins.Core.Client.Manager.Employees.Wrappers
{
    public class ListEmployeeTokenViewModel : DriverTokenViewModel
    {
        #region Model properties
        #region RemoveCommand

        private DelegateCommand _removeCommand;

        /// <summary>
        /// Gets/sets RemoveCommand
        /// </summary>
        public DelegateCommand RemoveCommand
        {
            get { return _removeCommand; }
            set
            {
                {
                    _removeCommand = value;
                    RaisePropertyChanged(() => RemoveCommand);
                }
            }
        }

        #endregion
        #endregion

        #region Events
        public ListEmployeeTokenViewModel(DriverTokenDto driverTokenDto) : base(driverTokenDto)
        {
            RemoveCommand = new DelegateCommand(Remove, CanRemove);
        }

        public event EventHandler OnRemove;

        private void Remove()
        {
            // Copying to a local keeps the null check and the call on the same delegate even if a
            // subscriber detaches in between.
            var handler = OnRemove;
            if (handler == null) return;
            handler(this, new EventArgs());
        }

        /// <summary>
        /// Removal is always enabled.
        /// </summary>
        private bool CanRemove()
        {
            return true;
        }

        #endregion
    }
}
