/*
 * Wraps a Telerik RadToggleButton as a launcher item and shows a 24 by 24 image from the given
 * URI, stretched uniformly. The toggle button's routed Checked and Unchecked events are re-raised
 * as plain EventHandler events, with this wrapper as sender and empty args. IsChecked and
 * IsEnabled pass straight through to the inner button.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Telerik.Windows.Controls;

namespace Scout.Infrastructure.Client.Explorer.Launcher
{
    public class LauncherToggleButton : ILauncherItem
    {
        private readonly RadToggleButton _button;
        private readonly int _order;

        public LauncherToggleButton(Uri imageUri, int order, string toolTip)
        {
            var button = new RadToggleButton
            {
                Content = new Image
                {
                    Source = new BitmapImage(imageUri),
                    Width = 24,
                    Height = 24,
                    Stretch = Stretch.Uniform,
                }
            };
            // The handlers are attached in the constructor, so setting IsChecked from code also
            // raises the wrapper's Checked or Unchecked event.
            button.Checked += OnButtonChecked;
            button.Unchecked += OnButtonUnchecked;
            ToolTipService.SetToolTip(button, toolTip);
            _button = button;
            _order = order;
        }

        public event EventHandler Checked;

        public event EventHandler Unchecked;

        private void OnButtonUnchecked(object sender, RoutedEventArgs e)
        {
            Unchecked?.Invoke(this, EventArgs.Empty);
        }

        private void OnButtonChecked(object sender, RoutedEventArgs e)
        {
            Checked?.Invoke(this, EventArgs.Empty);
        }

        public bool IsChecked
        {
            // The toggle button's IsChecked is a nullable bool. Comparing with true maps both
            // false and the null indeterminate state to false.
            get { return _button.IsChecked == true; }
            set { _button.IsChecked = value; }
        }

        public bool IsEnabled
        {
            get { return _button.IsEnabled; }
            set { _button.IsEnabled = value; }
        }

        public FrameworkElement Control => _button;

        public int Order => _order;
    }
}
