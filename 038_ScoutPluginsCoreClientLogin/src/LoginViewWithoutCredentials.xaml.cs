/*
 * Code-behind for a login dialog that has no credential fields. Its view model sits in the
 * DataContext of the root content element and does the login work. Setting Model also picks a logo
 * by client type and paints the logo background dark blue. Pressing Return anywhere in the layout
 * takes focus and asks the model to try logging in.
 */
using Scout.Infrastructure;
using Scout.Infrastructure.Client.Dialog;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Scout.Plugins.Core.Client.Login
{
    public partial class LoginViewWithoutCredentials : UserControl, IDialogView
    {
        public LoginViewWithoutCredentials()
        {
            InitializeComponent();
            Loaded += LoginViewLoaded;
        }

        private void LoginViewLoaded(object sender, RoutedEventArgs e)
        {
            // Each assignment goes through the model's setter, set to true and then straight back,
            // so the flag ends false after every load.
            Model.IsOpened = true;
            Model.IsOpened = false;
        }

        public LoginViewModelWithoutCredentials Model
        {
            get
            {
                // Reads through the root content's DataContext and returns null if that holds any
                // other type.
                return ((FrameworkElement)Content).DataContext as LoginViewModelWithoutCredentials;
            }
            set
            {
                ((FrameworkElement)Content).DataContext = value;
                if (Model!=null)
                {
                    // Studio clients get the block logo; every other client type gets the owl
                    // logo.
                    if (Model.ClientType == ScoutApplicationId.StudioId)
                    {
                        innerLogoImage.Source = new BitmapImage(new Uri("/Plugins/Core.Client.Login/Images/logo-block.png", UriKind.Relative));
                    }
                    else
                    {
                        innerLogoImage.Source = new BitmapImage(new Uri("/Plugins/Core.Client.Login/Images/logo-owl.png", UriKind.Relative));
                    }

                    logoImageWrapper.Background = new SolidColorBrush(Color.FromArgb(255, 19, 46, 82));
                }
            }

        }

        private void TryLogin()
        {
            Model?.TryLogin();
        }

        private void LayoutRootKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
            {
                return;
            }
            // Focus moves to this control before the model's login runs.
            Focus();
            TryLogin();
        }

        /// <summary>
        /// Builds a new settings object on each read: no separator line, and zero top and side
        /// padding.
        /// </summary>
        public DialogViewSetttings ViewSettings => new DialogViewSetttings { IsScoutLineVisible = false, ContentTopPadding = 0, ContentSidePadding = 0 };
    }
}
