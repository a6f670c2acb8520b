/*
 * Presents a Telerik RadToggleButton, showing a 24-pixel-wide image with a tooltip, as an
 * ILauncherItem, and passes its check state, enabled state and content straight through to that
 * button. The button's routed Checked and Unchecked events are raised again as plain EventHandler
 * events, with this wrapper as the sender, so subscribers get the launcher item rather than the
 * Telerik control.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Scout.Infrastructure.Client.Explorer.Launcher;
using Telerik.Windows.Controls;


namespace Scout.Plugins.Notifications.Client.Studio
{
    internal class NotificationsLauncherButton : ILauncherItem
    {
        private readonly RadToggleButton _button;
        private readonly int _order;

        public NotificationsLauncherButton(Uri imageUri, int order, string toolTip)
        {
            var image = new Image
            {
                Source = new BitmapImage(imageUri),
                Width = 24
            };

            var toggleButton = new RadToggleButton { Content = image };
            toggleButton.Checked += OnButtonChecked;
            toggleButton.Unchecked += OnButtonUnchecked;
            ToolTipService.SetToolTip(toggleButton, toolTip);
            _button = toggleButton;

            _order = order;
        }

        public event EventHandler Checked;
        public event EventHandler Unchecked;

        private void OnButtonUnchecked(object sender, RoutedEventArgs e)
        {
            // With no subscribers the event field is null, so the button's state change is simply
            // not forwarded.
            if (Unchecked != null)
            {
                Unchecked(this, EventArgs.Empty);
            }
        }

        private void OnButtonChecked(object sender, RoutedEventArgs e)
        {
            if (Checked != null)
            {
                Checked(this, EventArgs.Empty);
            }
        }

        #region ILauncherItem implementation
        public bool IsChecked
        {
            get
            {
                // The toggle state is nullable, for the indeterminate third state.
                // GetValueOrDefault turns null into false, so null and false both read as
                // unchecked.
                bool? isChecked = _button.IsChecked;

                if (isChecked.GetValueOrDefault() == true)
                {
                    return true;
                }

                return false;
            }

            set { _button.IsChecked = value; }
        }

        public bool IsEnabled { get { return _button.IsEnabled; } set { _button.IsEnabled = value; } }


        public FrameworkElement Control { get { return _button; } }

        public object Content { get { return _button.Content; } set { _button.Content = value; } }

        /// <summary>
        /// Fixed at construction; this wrapper offers no setter.
        /// </summary>
        public int Order { get { return _order; } }
        #endregion
    }
}
