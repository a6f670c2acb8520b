/*
 * Code-behind that keeps the page's tree view fully expanded. The tree is expanded when the
 * DataContext becomes a ScopesSharingPageViewModel, and again each time that view model raises a
 * change for Scopes.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using ScopesSharingWizard;

namespace Scout.Plugins.Core.Client.Manager.Terminals.ScopesWizards
{
	public partial class ScopesMovementPageView
	{
		public ScopesMovementPageView()
		{
			InitializeComponent();

			DataContextChanged += OnDataContextChanged;
		}

		internal ScopesSharingPageViewModel GetViewModel()
		{
			return DataContext as ScopesSharingPageViewModel;
		}

		internal void SetViewModel(ScopesSharingPageViewModel value)
		{
			DataContext = value;
		}

		private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			var oldViewModel = e.OldValue as ScopesSharingPageViewModel;
			var newViewModel = e.NewValue as ScopesSharingPageViewModel;

			if (oldViewModel != null)
			{
				// The handler is detached from the old view model, so a replaced view model no
				// longer drives this tree.
				oldViewModel.PropertyChanged -= OnViewModelPropertyChanged;
			}
			
			if (newViewModel != null)
			{
				// The tree is expanded right away for the new data. Later Scopes changes expand it
				// again through the handler.
				TreeView.ExpandAll();
				newViewModel.PropertyChanged += OnViewModelPropertyChanged;
			}
		}

		private void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Only a Scopes change triggers expansion; all other property changes are ignored.
			if (e != null && e.PropertyName == nameof(ScopesSharingPageViewModel.Scopes))
			{
				TreeView.ExpandAll();
			}
		}
	}
}
