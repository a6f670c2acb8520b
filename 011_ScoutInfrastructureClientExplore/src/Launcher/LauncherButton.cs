/*
 * Wraps a Telerik RadButton that shows an image loaded from the given URI, with a tooltip and a
 * command, as a launcher item with a fixed order.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Telerik.Windows.Controls;

namespace Scout.Infrastructure.Client.Explorer.Launcher
{
    public class LauncherButton : ILauncherItem
    {
        private readonly RadButton _button;

        public LauncherButton(Uri imageUri, int order, string toolTip, ICommand command)
        {
            // The image has only a minimum size of 24 by 24, so it can grow with the button. A
            // click runs the command set on the button's Command property.
            var button = new RadButton
            {
                Command = command,
                Content = new Image
                {
                    Source = new BitmapImage(imageUri),
                    MinWidth = 24,
                    MinHeight = 24,
                },  
            };
            ToolTipService.SetToolTip(button, toolTip);
            Order = order;

            _button = button;
        }

        public FrameworkElement Control => _button;

        public int Order { get; private set; }
    }
}
