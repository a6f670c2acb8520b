/*
 * Toolbar item backed by a Telerik RadButton that shows a 24x24 image and a tooltip; clicks are
 * raised again as Clicked with the item, not the control, as sender.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Telerik.Windows.Controls;

namespace Scout.Plugins.Map.Client.MapToolbar
{
    public class MapToolbarButton : IMapToolbarItem
    {
        public MapToolbarButton(Uri imageUri, int order, string toolTip)
        {
            // A minimum of 36 pixels leaves padding around the 24-pixel icon.
            _button = new RadButton()
                          {
                              Content = new Image { Source = new BitmapImage(imageUri), Height = 24, Width = 24 },
                              MinWidth = 36,
                              MinHeight = 36
                          };
            _button.Click += ButtonClicked;
            ToolTipService.SetToolTip(_button, toolTip);
            Order = order;
        }

        /// <summary>
        /// Raised with EventArgs.Empty; the routed event details from the button are not passed on.
        /// </summary>
        public event EventHandler Clicked;
        private void ButtonClicked(object sender, RoutedEventArgs e)
        {
            if (Clicked != null)
            {
                Clicked(this, EventArgs.Empty);
            }
        }
        private readonly RadButton _button;
        #region IMapToolbarItem members

        /// <summary>
        /// Delegates straight to the button, so disabling the item also stops Clicked from firing.
        /// </summary>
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
        #endregion
    }
}
