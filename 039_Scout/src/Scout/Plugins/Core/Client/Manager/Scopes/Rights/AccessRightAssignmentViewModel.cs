using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

using Scout.Infrastructure.Client;

internal sealed class SharedScopeTreeItemViewModel : ViewModelBase
{
    private readonly Scout.Plugins.Core.Client.Manager.Scopes.SharedScopeViewModel wrappedViewModel;

    private readonly List<SharedScopeTreeItemViewModel> filteredChildren;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public SharedScopeTreeItemViewModel(Scout.Plugins.Core.Client.Manager.Scopes.SharedScopeViewModel wrappedViewModel)
    {
        if (wrappedViewModel == null)
        {
            throw new ArgumentNullException(nameof(wrappedViewModel));
        }

        this.wrappedViewModel = wrappedViewModel;

        this.filteredChildren = new List<SharedScopeTreeItemViewModel>(wrappedViewModel.Children.Count);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void RaisePropertyChangedRecursively(string propertyName)
    {
        this.RaisePropertyChanged(propertyName);
        try
        {
            foreach (var child in this.filteredChildren)
            {
                child.RaisePropertyChangedRecursively(propertyName);
            }
        }
        catch
        {
        }
    }

    public List<SharedScopeTreeItemViewModel> FilteredChildren => this.filteredChildren;

    public string Name => this.wrappedViewModel.Name;

    public string Description => this.wrappedViewModel.Description;

    public int Id => this.wrappedViewModel.Id;

    public int? ParentId => this.wrappedViewModel.ScopeParentId;

    public IReadOnlyList<Scout.Plugins.Core.Client.Manager.Scopes.SharedScopeViewModel> Children => this.wrappedViewModel.Children;

    public Scout.Plugins.Core.Client.Manager.Scopes.RoleViewModel SelectedRole
    {
        get => this.wrappedViewModel.SelectedRole;
        set
        {
            this.wrappedViewModel.SelectedRole = value;
            this.RaisePropertyChangedRecursively("SelectedRole");
            this.RaisePropertyChangedRecursively("SelectedRoleDescription");
            this.RaisePropertyChangedRecursively("IsRoleEditable");
        }
    }

    public string SelectedRoleDescription
    {
        get
        {
            if (this.SelectedRole != null && this.IsShared)
            {
                return this.SelectedRole.Description;
            }
            return null;
        }
    }

    public bool IsShared
    {
        get => this.wrappedViewModel.IsShared;
        set
        {
            this.wrappedViewModel.IsShared = value;
            this.RaisePropertyChangedRecursively("IsShared");
            this.RaisePropertyChangedRecursively("IsRoleEditable");
            this.RaisePropertyChangedRecursively("SelectedRole");
            this.RaisePropertyChangedRecursively("SelectedRoleDescription");
            this.RaisePropertyChangedRecursively("IsRoleEditable");
        }
    }

    public bool IsEditable
    {
        get => this.wrappedViewModel.IsEditable;
        set
        {
            this.wrappedViewModel.IsEditable = value;
            this.RaisePropertyChangedRecursively("IsEditable");
            this.RaisePropertyChangedRecursively("IsRoleEditable");
        }
    }

    public bool IsRoleEditable => this.IsShared && this.IsEditable;

    public IReadOnlyList<Scout.Plugins.Core.Client.Manager.Scopes.RoleViewModel> AvailableRoles => this.wrappedViewModel.AvailableRoles;
}

namespace Scout.Plugins.Core.Client.Manager.Scopes.Rights
{
    using System;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Markup;

    using Scout.Infrastructure.Client.Async;

    using ScopePositionAssignment;

    using Telerik.Windows.Controls;
    using Telerik.Windows.Data;

    using Application = System.Windows.Application;

    public class PositionAccessRightAssignmentView : UserControl, IComponentConnector
    {
        private readonly IFilterDescriptor filterDescriptor;

        internal ShowAllScopesDropDown DropDownButton;

        internal RadTreeListView TreeListView;

        private bool contentLoaded;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PositionAccessRightAssignmentView()
        {
            this.filterDescriptor = new FilterDescriptor(nameof(FilterablePositionsTreeItemViewModel.IsChecked), FilterOperator.IsEqualTo, true);
            this.InitializeComponent();
            this.DataContextChanged += this.OnDataContextChanged;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue is PositionAssignmentViewModel oldViewModel)
            {
                oldViewModel.FilterableTreeChanged -= this.OnRefreshed;
            }
            if (e.NewValue is PositionAssignmentViewModel newViewModel)
            {
                newViewModel.FilterableTreeChanged += this.OnRefreshed;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnRefreshed(object sender, EventArgs e)
        {
            Action action = delegate
            {
                var treeListView = this.TreeListView;
                if (treeListView != null)
                {
                    treeListView.SelectedItem = null;
                    treeListView.ExpandAllHierarchyItems();
                }
            };
            action.BeginInvokeInUiThread();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal ScopeAccessRightAssignmentViewModel GetScopeViewModel()
        {
            return this.DataContext as ScopeAccessRightAssignmentViewModel;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void SetScopeViewModel(ScopeAccessRightAssignmentViewModel value)
        {
            this.DataContext = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ShowAllScopes(object sender, EventArgs e)
        {
            this.TreeListView?.FilterDescriptors.Remove(this.filterDescriptor);
            this.DropDownButton.IsOpen = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ShowSelectedScopes(object sender, EventArgs e)
        {
            if (this.TreeListView != null && !this.TreeListView.FilterDescriptors.Contains(this.filterDescriptor))
            {
                this.TreeListView.FilterDescriptors.Add(this.filterDescriptor);
            }
            this.DropDownButton.IsOpen = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [DebuggerNonUserCode]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent()
        {
            if (!this.contentLoaded)
            {
                this.contentLoaded = true;
                Uri resourceLocator = new Uri("/Scout.Plugins.Core.Client.Manager;component/scopes/rights/positionaccessrightassignmentview.xaml", UriKind.Relative);
                Application.LoadComponent(this, resourceLocator);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [DebuggerNonUserCode]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        internal Delegate CreateEventDelegate(Type delegateType, string handler)
        {
            return Delegate.CreateDelegate(delegateType, this, handler);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [DebuggerNonUserCode]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        void IComponentConnector.Connect(int connectionId, object target)
        {
            switch (connectionId)
            {
                case 1:
                    this.DropDownButton = (ShowAllScopesDropDown)target;
                    break;
                case 2:
                    this.TreeListView = (RadTreeListView)target;
                    break;
                default:
                    this.contentLoaded = true;
                    break;
            }
        }
    }
}
