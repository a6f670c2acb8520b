/*
 * Holds a collection of tab page view models and the one currently selected. Assigning
 * SelectedPage clears IsSelected on the previous page and sets it on the new one, so each page's
 * own flag follows the selection. The constructor starts with an empty Pages collection.
 */
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;

using Scout.Infrastructure.Client.Dialog;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.FuelLevel.ExpertMode.Tabs
{
    class TabControlViewModel : Scout.Infrastructure.Client.ViewModelBase
    {


        private ObservableCollection<TabItemViewModel> _pages;
        public ObservableCollection<TabItemViewModel> Pages { get { return _pages; } set { _pages = value; RaisePropertyChanged("Pages"); } }

        private TabItemViewModel _selectedPage;

        public TabItemViewModel SelectedPage
        {
            get { return _selectedPage; }
            set
            {
                // Reassigning the same page returns early, so no flags toggle and no notification
                // is raised.
                if (_selectedPage == value) return;
                // Null is accepted on both sides, so assigning null clears the selection.
                if (_selectedPage != null) _selectedPage.IsSelected = false;
                if (value != null) value.IsSelected = true;
                _selectedPage = value;
                RaisePropertyChanged("SelectedPage");
            }
        }

        public TabControlViewModel()
        {
            Pages = new ObservableCollection<TabItemViewModel>();
        }
    }
}
