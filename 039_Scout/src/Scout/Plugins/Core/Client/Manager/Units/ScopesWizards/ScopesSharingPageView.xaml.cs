/*
 * Code-behind for the scope tree. It follows DataContext to attach to a ScopeCheckPageViewModel,
 * then expands every tree node when that view model arrives and again each time FilteredTree
 * changes, so filter results are shown unfolded.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;

using Scout.Infrastructure.Client;

using ScopeSelection;

namespace Scout.Plugins.Core.Client.Manager.Units.ScopesWizards
{
    public partial class ScopesSharingPageView : UserControl
    {
        public ScopesSharingPageView()
        {
            this.InitializeComponent();

            this.DataContextChanged += ScopesSharingPageView_DataContextChanged;
        }

        #region ViewModel
        internal ScopeCheckPageViewModel GetViewModel()
        {
            return this.DataContext as ScopeCheckPageViewModel;
        }

        internal void SetViewModel(ScopeCheckPageViewModel value)
        {
            this.DataContext = value;
        }
        #endregion

        #region ViewModel events
        /// <summary>
        /// The old view model is unsubscribed so it no longer drives this view after being
        /// replaced.
        /// </summary>
        private void ScopesSharingPageView_DataContextChanged(Object sender, DependencyPropertyChangedEventArgs e)
        {
            (e.OldValue as ScopeCheckPageViewModel).DoIfNotNull(x => { x.PropertyChanged -= ViewModel_PropertyChanged; });
            (e.NewValue as ScopeCheckPageViewModel).DoIfNotNull(x => { TreeView.ExpandAll(); x.PropertyChanged += ViewModel_PropertyChanged; });
        }

        private void ViewModel_PropertyChanged(Object sender, PropertyChangedEventArgs e)
        {
            if (e != null)
            {
                // FilteredTree is raised whenever the search snapshot is replaced, so each new
                // result gets expanded.
                if (e.PropertyName == nameof(ScopeCheckPageViewModel.FilteredTree))
                {
                    TreeView.ExpandAll();
                }
            }
        }
        #endregion
    }
}
