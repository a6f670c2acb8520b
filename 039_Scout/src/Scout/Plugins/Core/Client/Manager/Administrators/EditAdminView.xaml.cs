/*
 * Shows the administrator edit form as a dialog whose view settings hide the scout line. The
 * password boxes are not bound, so their text is copied from the model when Model is set and
 * pushed back to it on every change.
 */
using Scout.Infrastructure.Client.Dialog;
using System.Windows;
using System.Windows.Controls;

namespace Scout.Plugins.Core.Client.Manager.Administrators
{
    public partial class EditAdminView : UserControl, IDialogView
    {
        private DialogViewSetttings viewSettings;

        public EditAdminView()
        {
            InitializeComponent();
            viewSettings = new DialogViewSetttings
            {
                IsScoutLineVisible = false,
            };
        }

        public EditAdminViewModel Model
        {
            // The data context is assigned first so that Model already returns the new value when
            // the boxes are filled. A null value clears the data context and leaves the boxes
            // untouched.
            set
            {
                DataContext = value;
                if (Model != null)
                {
                    pwdBox.Password = Model.Password;
                    confirmPwdBox.Password = Model.ConfirmPassword;
                }
            }
            get
            {
                return DataContext as EditAdminViewModel;
            }
        }

        /// <summary>
        /// Does nothing while no model is set, so text typed before Model is assigned is not kept.
        /// </summary>
        private void HandlePasswordChanged(object sender, RoutedEventArgs e)
        {
            if (Model != null)
            {
                Model.Password = pwdBox.Password;
            }
        }

        private void HandleConfirmPasswordChanged(object sender, RoutedEventArgs e)
        {
            if (Model != null)
            {
                Model.ConfirmPassword = confirmPwdBox.Password;
            }
        }

        #region IDialogView

        public DialogViewSetttings ViewSettings
        {
            get
            {
                return viewSettings;
            }
        }

        #endregion
    }
}
