// Stands in for Telerik UI for WPF: tabs, menus, context menu, toolbars, lists, tree view,
// expander, busy indicator, label and RadWindow.
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace Telerik.Windows.Controls
{
    public class RadSelectionChangedEventArgs : SelectionChangedEventArgs
    {
        public RadSelectionChangedEventArgs(RoutedEvent routedEvent, IList removedItems, IList addedItems)
            : base(routedEvent, removedItems, addedItems)
        {
        }
    }

    public delegate void RadSelectionChangedEventHandler(object sender, RadSelectionChangedEventArgs e);

    /// <summary>A tab control whose SelectionChanged carries RadSelectionChangedEventArgs.</summary>
    public class RadTabControl : TabControl
    {
        public static new readonly RoutedEvent SelectionChangedEvent =
            EventManager.RegisterRoutedEvent("SelectionChanged", RoutingStrategy.Bubble,
                typeof(RadSelectionChangedEventHandler), typeof(RadTabControl));

        public new event RadSelectionChangedEventHandler SelectionChanged
        {
            add { AddHandler(SelectionChangedEvent, value); }
            remove { RemoveHandler(SelectionChangedEvent, value); }
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new RadTabItem();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is TabItem;
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            RaiseEvent(new RadSelectionChangedEventArgs(SelectionChangedEvent, e.RemovedItems, e.AddedItems));
        }
    }

    public class RadTabItem : TabItem
    {
    }

    public class RadMenu : Menu
    {
    }

    /// <summary>A menu item whose Click carries RadRoutedEventArgs.</summary>
    public class RadMenuItem : MenuItem
    {
        public static new readonly RoutedEvent ClickEvent =
            EventManager.RegisterRoutedEvent("Click", RoutingStrategy.Bubble,
                typeof(RadRoutedEventHandler), typeof(RadMenuItem));

        public new event RadRoutedEventHandler Click
        {
            add { AddHandler(ClickEvent, value); }
            remove { RemoveHandler(ClickEvent, value); }
        }

        protected override void OnClick()
        {
            base.OnClick();
            RaiseEvent(new RadRoutedEventArgs(ClickEvent, this));
        }
    }

    /// <summary>
    /// A context menu attached through RadContextMenu.ContextMenu; it remembers the element that
    /// was under the mouse when it opened.
    /// </summary>
    public class RadContextMenu : ContextMenu
    {
        public static new readonly DependencyProperty ContextMenuProperty =
            DependencyProperty.RegisterAttached("ContextMenu", typeof(RadContextMenu), typeof(RadContextMenu),
                new PropertyMetadata(null, OnContextMenuChanged));

        private DependencyObject _clickedElement;

        public static RadContextMenu GetContextMenu(DependencyObject element)
        {
            return (RadContextMenu)element.GetValue(ContextMenuProperty);
        }

        public static void SetContextMenu(DependencyObject element, RadContextMenu value)
        {
            element.SetValue(ContextMenuProperty, value);
        }

        public T GetClickedElement<T>() where T : DependencyObject
        {
            return _clickedElement as T ?? _clickedElement?.ParentOfType<T>();
        }

        protected override void OnOpened(RoutedEventArgs e)
        {
            _clickedElement = Mouse.DirectlyOver as DependencyObject;
            base.OnOpened(e);
        }

        private static void OnContextMenuChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The WPF context menu of the element opens it.
            var element = d as FrameworkElement;
            if (element != null)
            {
                element.ContextMenu = (ContextMenu)e.NewValue;
            }
        }
    }

    public class RadToolBar : ToolBar
    {
    }

    public class RadToolBarTray : ToolBarTray
    {
    }

    public class RadToolBarSeparator : Separator
    {
    }

    public class RadTreeView : TreeView
    {
        public void ExpandAll()
        {
            foreach (var item in Items)
            {
                var container = ItemContainerGenerator.ContainerFromItem(item) as TreeViewItem;
                container?.ExpandSubtree();
            }
        }
    }

    public class RadListBox : ListBox
    {
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new RadListBoxItem();
        }
    }

    public class RadListBoxItem : ListBoxItem
    {
    }

    public class RadExpander : Expander
    {
    }

    public class RadBusyIndicator : ContentControl
    {
        public static readonly DependencyProperty IsBusyProperty =
            DependencyProperty.Register("IsBusy", typeof(bool), typeof(RadBusyIndicator));

        public static readonly DependencyProperty BusyContentProperty =
            DependencyProperty.Register("BusyContent", typeof(object), typeof(RadBusyIndicator));

        public bool IsBusy
        {
            get { return (bool)GetValue(IsBusyProperty); }
            set { SetValue(IsBusyProperty, value); }
        }

        public object BusyContent
        {
            get { return GetValue(BusyContentProperty); }
            set { SetValue(BusyContentProperty, value); }
        }
    }

    public class Label : System.Windows.Controls.Label
    {
    }

    /// <summary>A window made of content; Show hosts it in a WPF window.</summary>
    public class RadWindow : HeaderedContentControl
    {
        private Window _host;

        public event EventHandler<EventArgs> Closed;

        public bool CanClose { get; set; } = true;

        public ResizeMode ResizeMode { get; set; }

        public WindowState WindowState { get; set; }

        public Window Owner { get; set; }

        public WindowStartupLocation WindowStartupLocation { get; set; }

        public bool SizeToContent { get; set; }

        public void Show()
        {
            _host = new Window
            {
                Title = Header as string,
                Content = this,
                ResizeMode = ResizeMode,
                WindowState = WindowState,
                Owner = Owner,
                WindowStartupLocation = WindowStartupLocation,
                SizeToContent = SizeToContent ? System.Windows.SizeToContent.WidthAndHeight : System.Windows.SizeToContent.Manual
            };
            _host.Closed += (sender, e) =>
            {
                _host.Content = null;
                _host = null;
                Closed?.Invoke(this, EventArgs.Empty);
            };
            _host.Show();
        }

        public void Close()
        {
            _host?.Close();
        }
    }

    /// <summary>ParentOfType and ChildrenOfType: walks of the visual tree.</summary>
    public static class VisualTreeExtensions
    {
        public static T ParentOfType<T>(this DependencyObject element) where T : DependencyObject
        {
            var parent = element == null ? null : GetParent(element);
            while (parent != null && !(parent is T))
            {
                parent = GetParent(parent);
            }
            return parent as T;
        }

        public static System.Collections.Generic.IEnumerable<T> ChildrenOfType<T>(this DependencyObject element) where T : DependencyObject
        {
            int count = VisualTreeHelper.GetChildrenCount(element);
            for (int i = 0; i < count; i++)
            {
                var child = VisualTreeHelper.GetChild(element, i);
                if (child is T)
                {
                    yield return (T)child;
                }
                foreach (var descendant in child.ChildrenOfType<T>())
                {
                    yield return descendant;
                }
            }
        }

        private static DependencyObject GetParent(DependencyObject element)
        {
            return element is Visual ? VisualTreeHelper.GetParent(element) : LogicalTreeHelper.GetParent(element);
        }
    }
}
