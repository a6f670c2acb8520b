using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using ScopeCheckWizard;

namespace Scout.Plugins.Core.Client.Manager.Units.ScopesWizards
{
    /// <summary>
    /// Scope page of the unit (and report template) move wizards: the scope tree of
    /// ScopeCheckWizard.ScopeCheckPageViewModel, kept expanded as the search filters it.
    /// </summary>
    public partial class ScopesMovementPageView : UserControl
    {
        public ScopesMovementPageView()
        {
            InitializeComponent();
            DataContextChanged += OnDataContextChanged;
        }

        internal void SetViewModel(ScopeCheckPageViewModel value)
        {
            DataContext = value;
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue is ScopeCheckPageViewModel oldViewModel)
            {
                oldViewModel.PropertyChanged -= OnViewModelPropertyChanged;
            }
            if (e.NewValue is ScopeCheckPageViewModel newViewModel)
            {
                TreeView.ExpandAll();
                newViewModel.PropertyChanged += OnViewModelPropertyChanged;
            }
        }

        private void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e != null && e.PropertyName == nameof(ScopeCheckPageViewModel.FilteredTree))
            {
                TreeView.ExpandAll();
            }
        }
    }
}
