// Stands in for Telerik UI for WPF: RadDocking with its split containers, pane groups and panes.
// Pane groups are tab controls and panes their tabs; floating windows are not made here.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls.Docking;

namespace Telerik.Windows.Controls
{
    public class RadDockPanel : DockPanel
    {
    }

    public class RadDocking : ItemsControl
    {
        public static readonly DependencyProperty DocumentHostProperty =
            DependencyProperty.Register("DocumentHost", typeof(object), typeof(RadDocking));

        public static readonly DependencyProperty DockStateProperty =
            DependencyProperty.RegisterAttached("DockState", typeof(DockState), typeof(RadDocking));

        public event EventHandler<StateChangeEventArgs> PreviewClose;

        public object DocumentHost
        {
            get { return GetValue(DocumentHostProperty); }
            set { SetValue(DocumentHostProperty, value); }
        }

        public static DockState GetDockState(DependencyObject element)
        {
            return (DockState)element.GetValue(DockStateProperty);
        }

        public static void SetDockState(DependencyObject element, DockState value)
        {
            element.SetValue(DockStateProperty, value);
        }
    }

    public class RadSplitContainer : ItemsControl
    {
        public static readonly DependencyProperty InitialPositionProperty =
            DependencyProperty.Register("InitialPosition", typeof(DockState), typeof(RadSplitContainer));

        public DockState InitialPosition
        {
            get { return (DockState)GetValue(InitialPositionProperty); }
            set { SetValue(InitialPositionProperty, value); }
        }
    }

    public class RadPaneGroup : RadTabControl
    {
        public RadSplitContainer ParentContainer
        {
            get { return ItemsControl.ItemsControlFromItemContainer(this) as RadSplitContainer; }
        }
    }

    public class RadPane : RadTabItem
    {
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof(object), typeof(RadPane));

        public static readonly DependencyProperty CanUserCloseProperty =
            DependencyProperty.Register("CanUserClose", typeof(bool), typeof(RadPane), new PropertyMetadata(true));

        public object Title
        {
            get { return GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public bool CanUserClose
        {
            get { return (bool)GetValue(CanUserCloseProperty); }
            set { SetValue(CanUserCloseProperty, value); }
        }

        /// <summary>Panes are never floated here.</summary>
        public bool IsFloating
        {
            get { return false; }
        }

        public bool IsInDocumentHost
        {
            get
            {
                // The split containers beside the document host are the docking's items.
                var container = PaneGroup?.ParentContainer;
                return container != null && !(ItemsControl.ItemsControlFromItemContainer(container) is RadDocking);
            }
        }

        public bool IsPinned { get; set; } = true;

        public RadPaneGroup PaneGroup
        {
            get { return ItemsControl.ItemsControlFromItemContainer(this) as RadPaneGroup; }
        }

        public void MakeFloatingOnly()
        {
        }

        public void MoveToDocumentHost()
        {
        }

        public void RemoveFromParent()
        {
            PaneGroup?.Items.Remove(this);
        }
    }

    /// <summary>A window of the docking: its place on screen.</summary>
    public class WindowBase : HeaderedContentControl
    {
        public static readonly DependencyProperty LeftProperty =
            DependencyProperty.Register("Left", typeof(double), typeof(WindowBase));

        public static readonly DependencyProperty TopProperty =
            DependencyProperty.Register("Top", typeof(double), typeof(WindowBase));

        public double Left
        {
            get { return (double)GetValue(LeftProperty); }
            set { SetValue(LeftProperty, value); }
        }

        public double Top
        {
            get { return (double)GetValue(TopProperty); }
            set { SetValue(TopProperty, value); }
        }
    }
}

namespace Telerik.Windows.Controls.Docking
{
    public enum DockState
    {
        DockedLeft,
        DockedBottom,
        DockedRight,
        DockedTop,
        FloatingDockable,
        FloatingOnly
    }

    public class StateChangeEventArgs : RadRoutedEventArgs
    {
        public StateChangeEventArgs(IEnumerable<RadPane> panes)
        {
            Panes = panes;
        }

        public IEnumerable<RadPane> Panes { get; private set; }
    }

    public class ToolWindow : WindowBase
    {
    }

    public static class DockingLogicalTreeHelper
    {
        /// <summary>The tool window holding the pane; none, as no floating windows are made here.</summary>
        public static ToolWindow GetParentToolWindow(DependencyObject element)
        {
            return null;
        }
    }
}
