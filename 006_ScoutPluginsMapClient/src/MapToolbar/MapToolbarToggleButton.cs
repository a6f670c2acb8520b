/*
 * Toolbar toggle backed by a Telerik RadToggleButton that swaps its icon and tooltip with its
 * checked state. Checking shows the optional inactive image and tooltip, and unchecking restores
 * the active ones. Each transition is raised again as Checked or Unchecked, with the item as
 * sender. When no alternate is supplied, the active visuals stay in place.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Telerik.Windows.Controls;
using System.Windows.Media;

namespace Scout.Plugins.Map.Client.MapToolbar
{
    public class MapToolbarToggleButton : IMapToolbarItem
    {
        public MapToolbarToggleButton(Uri imageUri, int order, string toolTip, Uri inactiveImageUri = null, string inactiveToolTip = null)
        {
            _activeButtonImage = new BitmapImage(imageUri);
            _activeButtonTooltip = toolTip;
            _button = new RadToggleButton()
                          {
                              Content = new Image { Source = _activeButtonImage, Height = 24, Width = 24 },
                              MinWidth = 36,
                              MinHeight = 36
                          };
            ToolTipService.SetToolTip(_button, toolTip);
            _button.Checked += ButtonChecked;
            _button.Unchecked += ButtonUnchecked;
            Order = order;
            // Both alternates are optional and independent of each other; a null alternate leaves
            // that visual unchanged when the button is checked.
            if (inactiveImageUri != null)
            {
                _inactiveButtonImage = new BitmapImage(inactiveImageUri);
            }

            if (inactiveToolTip != null)
            {
                _inactiveButtonTooltip = inactiveToolTip;
            }
        }

        public ImageSource ButtonImage { get; set; }
        public string ButtonToolTip { get; set; }

        public event EventHandler Checked;
        public event EventHandler Unchecked;
        /// <summary>
        /// Raises Unchecked before restoring the active tooltip and a new image element, so
        /// handlers still see the checked-state visuals.
        /// </summary>
        private void ButtonUnchecked(object sender, RoutedEventArgs e)
        {
            if (Unchecked != null)
            {
                Unchecked(this, EventArgs.Empty);
            }
            ToolTipService.SetToolTip(_button, _activeButtonTooltip);
            _button.Content = new Image { Source = _activeButtonImage, Height = 24, Width = 24 };
        }
        /// <summary>
        /// Handlers run before the visuals switch, and each alternate is applied only when it was
        /// supplied.
        /// </summary>
        private void ButtonChecked(object sender, RoutedEventArgs e)
        {
            if (Checked != null)
            {
                Checked(this, EventArgs.Empty);
            }

            if (_inactiveButtonTooltip != null)
            {
                ToolTipService.SetToolTip(_button, _inactiveButtonTooltip);
            }

            if (_inactiveButtonImage != null)
            {
                _button.Content = new Image { Source = _inactiveButtonImage, Height = 24, Width = 24 };
            }
        }

        /// <summary>
        /// A null, indeterminate state reads as false.
        /// </summary>
        public bool IsChecked
        {
            get
            {
                return _button.IsChecked == true;
            }
            set
            {
                _button.IsChecked = value;
            }
        }

        public bool IsEnabled
        {
            get
            {
                return _button.IsEnabled;
            }
            set
            {
                _button.IsEnabled = value;
            }
        }

        public FrameworkElement Control
        {
            get { return _button; }
        }

        public int Order { get; private set; }

        /// <summary>
        /// The active visuals are kept so that unchecking can restore them after the inactive ones
        /// have replaced them.
        /// </summary>
        private readonly ImageSource _activeButtonImage;
        private readonly ImageSource _inactiveButtonImage;
        private readonly string _activeButtonTooltip;
        private readonly string _inactiveButtonTooltip;
        private readonly RadToggleButton _button;
    }
}
