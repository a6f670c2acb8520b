/*
 * Hosts dockable views in Telerik RadDocking panes and tracks each one in _views by its IDockable.
 * Dock wraps content in a new RadPane whose title and closability follow the dockable, adds it to
 * the group picked by GetGroup, and for floating places sizes the tool window from an
 * IFloatingModel. HideAll unpins side panes and records them in _hiddenViews, and ShowAll pins
 * them again and clears that record. Every successful Dock calls ShowAll. Closing through the
 * header button or the docking control's PreviewClose first asks the dockable's OnUserClosing, and
 * only a close that is not vetoed removes it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Explorer.Docking;
using Scout.Infrastructure.Client.Globalization;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.Docking;

namespace Scout.Studio.Shell {
  public partial class DockingHost : IDockingHost {

    #region membervariables

    /// <summary>
    /// One pane per dockable; Dock rejects a dockable that is already a key here, so a view can be
    /// docked only once at a time.
    /// </summary>
    private readonly Dictionary<IDockable, RadPane> _views;
    /// <summary>
    /// One-shot callbacks waiting for their pane's first Loaded event; OnPaneLoaded removes each
    /// entry after running it.
    /// </summary>
    private readonly Dictionary<RadPane, Action> _loadedCallbacks;
    /// <summary>
    /// Panes unpinned by HideAll and waiting to be pinned again; ShowAll replaces it with an empty
    /// dictionary.
    /// </summary>
    private Dictionary<IDockable, RadPane> _hiddenViews;

    #endregion

    #region constructor

    [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
    public DockingHost() {
      _views = new Dictionary<IDockable, RadPane>();
      _loadedCallbacks = new Dictionary<RadPane, Action>();
      _hiddenViews = new Dictionary<IDockable, RadPane>();
      InitializeComponent();
      var dockpanel = new RadDockPanel();
      
      radDocking.PreviewClose += RadDockingPreviewClose;
      GlobalizationController.Instance.CurrentUiCultureChanged += OnCurrentUiCultureChanged;
    }

    #endregion

    #region event handler

    /// <summary>
    /// Raising PropertyChanged for Title makes the Title and Header bindings set up in Dock read
    /// the text again in the new culture; dockables that are not ViewModelBase are not refreshed.
    /// </summary>
    private void OnCurrentUiCultureChanged(object sender, EventArgs e) {
      foreach (var pair in _views.ToArray()) {
        (pair.Key as ViewModelBase)?.RaisePropertyChanged(nameof(IDockable.Title));
      }
    }

    #endregion

    #region IDockingHost implementation

    /// <summary>
    /// Returns false for null content, a null dockable or a dockable that is already docked;
    /// otherwise it returns true.
    /// </summary>
    public bool Dock(IDockable dockable, FrameworkElement content, DockingPlace place, Action loadedCallback = null) {
      if (content == null) {
        return false;
      }
      if (dockable == null) {
        return false;
      }
      if (_views.ContainsKey(dockable)) {
        return false;
      }
      // A WPF element can have only one logical parent, so content still held by another pane is
      // detached first.
      var parentPane = content.Parent as RadPane;
      if (parentPane != null) {
        parentPane.Content = null;
      }
      var pane = new RadPane {
        Content = content,
        Tag = dockable
      };

      // The bindings use the dockable as source, so later changes to Title or CanUserClose on it
      // update the pane.
      pane.SetBinding(RadPane.TitleProperty, new Binding(nameof(IDockable.Title)) { Source = dockable });
      pane.SetBinding(HeaderedContentControl.HeaderProperty, new Binding(nameof(IDockable.Title)) { Source = dockable });
      pane.SetBinding(RadPane.CanUserCloseProperty, new Binding(nameof(IDockable.CanUserClose)) { Source = dockable });

      if (loadedCallback != null) {
        _loadedCallbacks.Add(pane, loadedCallback);
        pane.Loaded += OnPaneLoaded;
      }
      // The closeable header template is chosen only here, so a later change to CanUserClose
      // updates the bound property but not the template.
      if (dockable.CanUserClose) {
        pane.HeaderTemplate = (DataTemplate)Resources["UserCloseableScreenHeader"];
      }

      var group = GetGroup(place);
      if (group != null) {
        group.Items.Add(pane);
        // The pane is already in the floating group at this point, and ProcessFloating then looks
        // up the tool window that contains it.
        if (place == DockingPlace.Floating || place == DockingPlace.FloatingCenter) {
          bool floatingCenter = place == DockingPlace.FloatingCenter;
          ProcessFloating(pane, floatingCenter);
        }
        _views.Add(dockable, pane);
      }
      // Docking any view shows again every pane that HideAll hid.
      ShowAll();
      return true;
    }

    /// <summary>
    /// Sets the pane's tool window size and position from the view's IFloatingModel. With
    /// createPositionBinding, two-way bindings also write later moves and resizes back to the
    /// model.
    /// </summary>
    private void ProcessFloating(RadPane pane, bool createPositionBinding = false) {

      pane.MakeFloatingOnly();
      var view = pane.Content as UserControl;
      if (view == null) {
        return;
      }
      var window = DockingLogicalTreeHelper.GetParentToolWindow(pane);
      if (window != null) {
        var floatingModel = view.DataContext as IFloatingModel;
        if (floatingModel == null) {
          return;
        }
        if (createPositionBinding) {
          window.SetBinding(HeightProperty, new Binding(nameof(IFloatingModel.FloatingHeight)) {
            Source = floatingModel,
            Mode = BindingMode.TwoWay,
            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
          });

          window.SetBinding(WidthProperty, new Binding(nameof(IFloatingModel.FloatingWidth)) {
            Source = floatingModel,
            Mode = BindingMode.TwoWay,
            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
          });

          window.SetBinding(WindowBase.TopProperty, new Binding(nameof(IFloatingModel.FloatingTop)) {
            Source = floatingModel,
            Mode = BindingMode.TwoWay,
            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
          });

          window.SetBinding(WindowBase.LeftProperty, new Binding(nameof(IFloatingModel.FloatingLeft)) {
            Source = floatingModel,
            Mode = BindingMode.TwoWay,
            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
          });
        }
        // The values are also assigned directly, so plain Floating places get the model's size and
        // position without any binding.
        window.Height = floatingModel.FloatingHeight;
        window.Width = floatingModel.FloatingWidth;
        window.Top = floatingModel.FloatingTop;
        window.Left = floatingModel.FloatingLeft;
        // A fixed-size window gets equal min and max; FloatingHeight 300 gives MinHeight =
        // MaxHeight = 300.
        if (!floatingModel.CanResize) {
          window.MaxHeight = window.MinHeight = floatingModel.FloatingHeight;
          window.MaxWidth = window.MinWidth = floatingModel.FloatingWidth;
        }
        // The pane inside the tool window is collapsed; it stays visible when no tool window is
        // found.
        pane.Visibility = Visibility.Collapsed;
      }
      else {
        pane.Visibility = Visibility.Visible;
      }
    }

    /// <summary>
    /// Runs the pane's callback once. Any exception from the callback is swallowed, and the handler
    /// is then detached and the entry removed so that a later Loaded event does not run it again.
    /// </summary>
    private void OnPaneLoaded(object sender, RoutedEventArgs e) {
      var pane = sender as RadPane;
      if (pane == null) {
        return;
      }

      if (!_loadedCallbacks.ContainsKey(pane)) {
        return;
      }
      var loadedCallback = _loadedCallbacks[pane];
      if (loadedCallback == null) {
        return;
      }
      try {
        loadedCallback();
      }
      catch (Exception) {
      }
      pane.Loaded -= OnPaneLoaded;
      _loadedCallbacks.Remove(pane);
    }

    /// <summary>
    /// Sizes the pane's container to the view's DefaultSize along the axis that the dock side
    /// controls. For example, DefaultSize 250 on a DockedLeft group sets Width to 250. Other dock
    /// states are left unchanged.
    /// </summary>
    private void ResizePaneGroupOfPane(RadPane pane) {
      var parentContainer = pane?.PaneGroup?.ParentContainer;
      if (parentContainer == null) {
        return;
      }
      var view = pane.Content as IDockableView;
      if (view == null || view.DefaultSize == null) {
        return;
      }
      DockState dockState = RadDocking.GetDockState(pane.PaneGroup);
      switch (dockState) {
        case DockState.DockedLeft:
        case DockState.DockedRight:
          parentContainer.Width = view.DefaultSize.Value;
          break;
        case DockState.DockedBottom:
        case DockState.DockedTop:
          parentContainer.Height = view.DefaultSize.Value;
          break;
        default:
          break;
      }
    }

    /// <summary>
    /// Floating and FloatingCenter share floatingGroup and differ only in whether Dock asks
    /// ProcessFloating for position bindings.
    /// </summary>
    private RadPaneGroup GetGroup(DockingPlace dockingPlace) {
      switch (dockingPlace) {
        case DockingPlace.Left:
          return leftGroup;
        case DockingPlace.Right:
          return rightGroup;
        case DockingPlace.BehindRight:
          return preRightGroup;
        case DockingPlace.Bottom:
          return bottomGroup;
        case DockingPlace.Center:
          return documentGroup;
        case DockingPlace.Floating:
          return floatingGroup;
        case DockingPlace.FloatingCenter:
          return floatingGroup;
        default:
          return null;
      }
    }

    /// <summary>
    /// Returns false for a dockable that is not docked. Otherwise it clears the pane's content so
    /// that the view can be docked again, detaches the pane from its group and drops the dockable
    /// from _views.
    /// </summary>
    public bool Undock(IDockable dockable) {
      RadPane pane;
      if (_views.TryGetValue(dockable, out pane) && pane != null) {
        if (pane.Parent == null) {
          pane.MoveToDocumentHost();
        }
        pane.Loaded -= OnPaneLoaded;
        pane.Content = null;
        var parentGroup = pane.Parent as RadPaneGroup;
        parentGroup?.Items.Remove(pane);
        _views.Remove(dockable);
        if (pane.Parent != null) {
          pane.RemoveFromParent();
        }
        return true;
      }
      return false;
    }

    /// <summary>
    /// Selects the pane and resizes its group to the view's DefaultSize; returns false when the
    /// dockable is not docked.
    /// </summary>
    public bool Activate(IDockable dockable) {
      RadPane pane;
      if (_views.TryGetValue(dockable, out pane) && pane != null) {
        pane.IsSelected = true;
        ResizePaneGroupOfPane(pane);
        return true;
      }
      return false;
    }

    /// <summary>
    /// A null array counts as no exceptions. Only panes that are neither floating nor in the
    /// document host are unpinned. The indexer assignment lets repeated calls record the same pane
    /// without throwing.
    /// </summary>
    public bool HideAll(IDockable[] exeptedDockables) {
      var execptedPanes = new Dictionary<IDockable, RadPane>();
      foreach (var exeptedDockable in exeptedDockables ?? new IDockable[] { }) {
        RadPane exeptedPane;
        if (_views.TryGetValue(exeptedDockable, out exeptedPane) && exeptedPane != null) {
          execptedPanes.Add(exeptedDockable, exeptedPane);
        }
      }
      foreach (var paneDockable in _views.ToArray()) {
        if (execptedPanes.ContainsKey(paneDockable.Key)) {
          continue;
        }
        if (!(paneDockable.Value.IsFloating || paneDockable.Value.IsInDocumentHost)) {
          paneDockable.Value.IsPinned = false;
          _hiddenViews[paneDockable.Key] = paneDockable.Value;
        }
      }
      return true;
    }

    #endregion
    #region ShowAll

    public event EventHandler ShowAllEvent;

    /// <summary>
    /// Pins every recorded pane, resets the record, raises ShowAllEvent and always returns true.
    /// </summary>
    public bool ShowAll() {
      foreach (var showAllPanes in _hiddenViews.ToArray()) {
        showAllPanes.Value.IsPinned = true;
      }
      _hiddenViews = new Dictionary<IDockable, RadPane>();
      ShowAllEvent?.Invoke(this, EventArgs.Empty);
      return true;
    }
    #endregion
    #region CloseButton-Handling

    /// <summary>
    /// Returns true when the close may go ahead, including for a pane without an IDockable tag. An
    /// exception from OnUserClosing is swallowed, and cancel keeps whatever value the dockable set
    /// through the ref parameter before it threw.
    /// </summary>
    private static bool OnPaneClosing(RadPane pane) {
      var dockable = pane?.Tag as IDockable;
      if (dockable != null) {
        bool cancel = false;
        try {
          dockable.OnUserClosing(ref cancel);
        }
        catch (Exception) {
        }

        return !cancel;
      }
      return true;
    }

    /// <summary>
    /// Walks up the visual tree from the clicked header element to the nearest element whose exact
    /// type is RadPane, asks the dockable whether it may close, and undocks it only if allowed.
    /// </summary>
    private void CloseButtonClick(object sender, MouseButtonEventArgs e) {
      var dependentObject = (DependencyObject)sender;
      while (dependentObject != null && dependentObject.GetType() != typeof(RadPane)) {
        dependentObject = System.Windows.Media.VisualTreeHelper.GetParent(dependentObject);
      }
      var radPane = dependentObject as RadPane;
      if (radPane == null) {
        return;
      }
      bool closePane = OnPaneClosing(dependentObject as RadPane);
      if (!closePane) {
        return;
      }

      var screen = radPane.Tag as IDockable;
      if (screen != null) {
        Undock(screen);
      }
    }

    [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
    private void RadDockingPreviewClose(object sender, StateChangeEventArgs e) {
      // Setting Handled cancels the close. A pane whose dockable vetoes the close stays in
      // _views; otherwise its dockable is taken out of _views.
      foreach (RadPane radPane in e.Panes) {
        // The Loaded handler is detached even when the close is vetoed.
        radPane.Loaded -= OnPaneLoaded;
        if (!OnPaneClosing(radPane)) {
          e.Handled = true;
          continue;
        }
        var iDockable = radPane.Tag as IDockable;
        if (iDockable != null) {
          _views.Remove(iDockable);
        }
      }
    }

    #endregion

  }
}
