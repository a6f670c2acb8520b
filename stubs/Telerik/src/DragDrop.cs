// Stands in for Telerik UI for WPF: RadDragAndDropManager of Telerik.Windows.Controls.DragDrop,
// its attached AllowDrag/AllowDrop flags, routed events and their arguments. It keeps the flags
// and defines the events; no drag is started here.
using System;
using System.Windows;

namespace Telerik.Windows.Controls.DragDrop
{
    public enum DragStatus
    {
        None,
        DragQuery,
        DragInProgress,
        DragComplete,
        DragCancel,
        DropDestinationQuery,
        DropSourceQuery,
        DropPossible,
        DropImpossible,
        DropComplete,
        DropCancel
    }

    public class DragDropOptions
    {
        public FrameworkElement Source { get; set; }

        public FrameworkElement Destination { get; set; }

        public object Payload { get; set; }

        public DragStatus Status { get; set; }
    }

    public class DragDropEventArgs : RadRoutedEventArgs
    {
        public DragDropEventArgs(RoutedEvent routedEvent, object source, DragDropOptions options)
            : base(routedEvent, source)
        {
            Options = options;
        }

        public DragDropOptions Options { get; private set; }
    }

    public class DragDropQueryEventArgs : DragDropEventArgs
    {
        public DragDropQueryEventArgs(RoutedEvent routedEvent, object source, DragDropOptions options)
            : base(routedEvent, source, options)
        {
        }

        public bool? QueryResult { get; set; }
    }

    public static class RadDragAndDropManager
    {
        public static readonly DependencyProperty AllowDragProperty =
            DependencyProperty.RegisterAttached("AllowDrag", typeof(bool), typeof(RadDragAndDropManager));

        public static readonly DependencyProperty AllowDropProperty =
            DependencyProperty.RegisterAttached("AllowDrop", typeof(bool), typeof(RadDragAndDropManager));

        public static readonly RoutedEvent DragQueryEvent =
            EventManager.RegisterRoutedEvent("DragQuery", RoutingStrategy.Bubble,
                typeof(EventHandler<DragDropQueryEventArgs>), typeof(RadDragAndDropManager));

        public static readonly RoutedEvent DropQueryEvent =
            EventManager.RegisterRoutedEvent("DropQuery", RoutingStrategy.Bubble,
                typeof(EventHandler<DragDropQueryEventArgs>), typeof(RadDragAndDropManager));

        public static readonly RoutedEvent DropInfoEvent =
            EventManager.RegisterRoutedEvent("DropInfo", RoutingStrategy.Bubble,
                typeof(EventHandler<DragDropEventArgs>), typeof(RadDragAndDropManager));

        public static bool GetAllowDrag(DependencyObject element)
        {
            return (bool)element.GetValue(AllowDragProperty);
        }

        public static void SetAllowDrag(DependencyObject element, bool value)
        {
            element.SetValue(AllowDragProperty, value);
        }

        public static bool GetAllowDrop(DependencyObject element)
        {
            return (bool)element.GetValue(AllowDropProperty);
        }

        public static void SetAllowDrop(DependencyObject element, bool value)
        {
            element.SetValue(AllowDropProperty, value);
        }
    }
}
