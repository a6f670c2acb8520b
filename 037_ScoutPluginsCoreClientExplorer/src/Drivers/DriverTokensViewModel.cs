/*
 * Holds driver token view models in an observable collection for binding. Replacing the whole
 * collection raises a DriverTokens change notification, so bound views pick up the new collection.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Scout.Plugins.Core.Client.DriverTokens;
using Scout.Infrastructure.Client;

namespace Scout.Plugins.Core.Client.Explorer.Drivers
{
    public class DriverTokensViewModel : ViewModelBase
    {
        #region fields

        private ObservableCollection<DriverTokenViewModel> _driverTokens;

        #endregion fields

        #region constructors

        public DriverTokensViewModel(IList<DriverTokenViewModel> tokenViewModels)
        {
            // The passed list is copied into a new collection, so later changes to that list do
            // not reach the bound view.
            DriverTokens = new ObservableCollection<DriverTokenViewModel>(tokenViewModels);
        }

        #endregion constructors

        #region public properties

        public ObservableCollection<DriverTokenViewModel> DriverTokens
        {
            get { return _driverTokens; }
            set
            {
                _driverTokens = value;
                RaisePropertyChanged("DriverTokens");
            }
        }

        #endregion public properties
    }
}
