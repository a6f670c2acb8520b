// Stands in for Telerik UI for WPF: the buttons. The drop-down buttons show DropDownContent in a
// popup while IsOpen.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Telerik.Windows.Controls
{
    public class RadButton : Button
    {
    }

    public class RadToggleButton : ToggleButton
    {
    }

    public class RadRadioButton : RadioButton
    {
    }

    public class RadDropDownButton : Button
    {
        public static readonly DependencyProperty DropDownContentProperty =
            DependencyProperty.Register("DropDownContent", typeof(object), typeof(RadDropDownButton));

        public static readonly DependencyProperty IsOpenProperty =
            DependencyProperty.Register("IsOpen", typeof(bool), typeof(RadDropDownButton),
                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnIsOpenChanged));

        public static readonly RoutedEvent DropDownOpenedEvent =
            EventManager.RegisterRoutedEvent("DropDownOpened", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(RadDropDownButton));

        private Popup _popup;

        public event RoutedEventHandler DropDownOpened
        {
            add { AddHandler(DropDownOpenedEvent, value); }
            remove { RemoveHandler(DropDownOpenedEvent, value); }
        }

        public object DropDownContent
        {
            get { return GetValue(DropDownContentProperty); }
            set { SetValue(DropDownContentProperty, value); }
        }

        public bool IsOpen
        {
            get { return (bool)GetValue(IsOpenProperty); }
            set { SetValue(IsOpenProperty, value); }
        }

        protected virtual bool OpensOnClick
        {
            get { return true; }
        }

        protected override void OnClick()
        {
            base.OnClick();
            if (OpensOnClick)
            {
                IsOpen = !IsOpen;
            }
        }

        private static void OnIsOpenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var button = (RadDropDownButton)d;
            if (button._popup == null)
            {
                button._popup = new Popup { PlacementTarget = button, Placement = PlacementMode.Bottom, StaysOpen = false };
                button._popup.Closed += (sender, args) => button.IsOpen = false;
            }
            if ((bool)e.NewValue)
            {
                button._popup.Child = new ContentControl { Content = button.DropDownContent };
                button._popup.IsOpen = true;
                button.RaiseEvent(new RoutedEventArgs(DropDownOpenedEvent, button));
            }
            else
            {
                button._popup.IsOpen = false;
                button._popup.Child = null;
            }
        }
    }

    /// <summary>A drop-down button whose own click runs only its command; IsOpen opens the drop-down.</summary>
    public class RadSplitButton : RadDropDownButton
    {
        protected override bool OpensOnClick
        {
            get { return false; }
        }
    }
}
