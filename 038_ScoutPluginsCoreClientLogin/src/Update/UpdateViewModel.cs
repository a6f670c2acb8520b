using System;
using Scout.Infrastructure;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Dialog;
using Scout.Plugins.Core.Client.Login.Properties;

namespace Scout.Plugins.Core.Client.Login.Update
{
    /// <summary>
    /// Tells the user about a new version found at login. A required update only closes (the
    /// caller then exits); an available one answers true to update now, false otherwise.
    /// </summary>
    public class UpdateViewModel : ViewModelBase, IDialog
    {
        private readonly bool _isRequired;

        /// <summary>
        /// The update is required: this client cannot log in until it runs the new version.
        /// </summary>
        public UpdateViewModel(Guid clientType, ScoutVersion currentVersion, ScoutVersion newVersion)
        {
            _isRequired = true;
            ClientType = clientType;
            Message = string.Format(Resources.UpdateViewModel_UpdatesRequiredMessage, currentVersion, newVersion);
            UpdateCommand = new DelegateCommand(() => Complete(true));
            CloseCommand = new DelegateCommand(() => Complete(false));
        }

        /// <summary>
        /// An update is available and may be installed now.
        /// </summary>
        public UpdateViewModel(ScoutVersion newVersion)
        {
            Message = string.Format(Resources.UpdateViewModel_UpdatesAvailableMessage, newVersion);
            UpdateCommand = new DelegateCommand(() => Complete(true));
            CloseCommand = new DelegateCommand(() => Complete(false));
        }

        public Guid ClientType { get; }

        public string Message { get; }

        public DelegateCommand UpdateCommand { get; }

        public DelegateCommand CloseCommand { get; }

        private void Complete(bool result)
        {
            Completed?.Invoke(this, new DialogResultEventArgs(result));
        }

        #region IDialog Members

        public event EventHandler<DialogResultEventArgs> Completed;

        public DialogHeaderSettings HeaderSettings
        {
            get { return new DialogHeaderSettings(Resources.UpdateWindow_Title) { CanClose = false }; }
        }

        public DialogFooterSettings FooterSettings
        {
            get
            {
                // A required update offers nothing to choose: the one button closes and the
                // application exits.
                if (_isRequired)
                    return new DialogFooterSettings(DialogButton.CreateCloseButton(CloseCommand));

                return new DialogFooterSettings(
                    new DialogButton { Command = UpdateCommand, Text = Resources.UpdateWindow_UpdateCommand, IsDefault = true },
                    new DialogButton { Command = CloseCommand, Text = Resources.LoginWindow_ExitCommand, IsCancel = true });
            }
        }

        #endregion
    }
}
