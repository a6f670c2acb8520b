/*
 * Code-behind for the scopes sharing page that keeps its tree view fully expanded. When the
 * DataContext changes, it moves its PropertyChanged subscription from the old view model to the
 * new one and expands the tree. It expands the tree again each time FilteredTree is announced, so
 * newly filtered results appear open.
 */
namespace Scout.Plugins.Core.Client.Manager.Terminals.ScopesWizards
{
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;

    using ScopesPages;
    using ScopesSharingWizard;

    using Scout.Infrastructure.Client;
    using Scout.Plugins.Core.Client.Manager.Scopes;

    using Telerik.Windows.Controls;

    /// <summary>
    /// Логика взаимодействия для ScopesSharingPageView.xaml
    /// </summary>
    public partial class ScopesSharingPageView : UserControl
    {
        public ScopesSharingPageView()
        {
            this.InitializeComponent();
            this.DataContextChanged += this.OnDataContextChanged;
        }

        internal ScopesPageViewModel GetViewModel() => this.DataContext as ScopesPageViewModel;

        internal void SetViewModel(ScopesPageViewModel value) => this.DataContext = value;

        void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var old = e.OldValue as ScopesPageViewModel;
            var value = e.NewValue as ScopesPageViewModel;
            // Detaching from the old view model stops its notifications from expanding this tree
            // after it is replaced.
            if (old != null)
            {
                old.PropertyChanged -= this.OnViewModelPropertyChanged;
            }
            if (value != null)
            {
                this.TreeView.ExpandAll();

                value.PropertyChanged += this.OnViewModelPropertyChanged;
            }
        }

        void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            // Only FilteredTree notifications trigger expansion; all others are ignored.
            if (args != null &&
                args.PropertyName == nameof(ScopesSharingPageViewModel.FilteredTree))
            {
                this.TreeView.ExpandAll();
            }
        }
    }
}
