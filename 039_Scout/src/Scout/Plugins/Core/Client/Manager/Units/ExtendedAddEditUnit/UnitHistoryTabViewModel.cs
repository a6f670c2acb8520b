/*
 * Loads one unit's change history and exposes it as a sorted list for binding. The constructor
 * immediately calls RequestHistory, which sets IsBusy and passes UnitHistoryReceived as the
 * callback to UnitsModel.Instance.RequestUnitsHistory. The callback turns each received DTO into a
 * ChangeHistoryItemViewModel, assigns the new list to ChangesHistoryItems so bindings are
 * notified, and clears IsBusy. A null collection returns early, leaving the current list
 * untouched.
 */
using Scout.Infrastructure.Client;
using Scout.Plugins.Core.Client.Manager.Terminals;
using System.Collections.Generic;
using System.Linq;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.UnitHistories;

namespace Scout.Plugins.Core.Client.Manager.Units.ExtendedAddEditUnit
{
    class UnitHistoryTabViewModel : ViewModelBase
    {
        #region Fields
        readonly bool _isTabEnabled;
        List<ChangeHistoryItemViewModel> _changesHistoryItems;
        #endregion

        #region Properties

        public bool IsTabEnabled { get { return _isTabEnabled; } }

        public List<ChangeHistoryItemViewModel> ChangesHistoryItems
        {
            get { return _changesHistoryItems; }
            private set
            {
                // Reference comparison: assigning the same list instance raises no notification,
                // but a freshly built list always does.
                if (_changesHistoryItems == value)
                    return;

                _changesHistoryItems = value;
                RaisePropertyChanged(()=> ChangesHistoryItems);
            }
        }

        #endregion

        #region .ctor
        public UnitHistoryTabViewModel(int unitId)
        {
            _isTabEnabled = true;
            RequestHistory(unitId);
        }
        #endregion

        public void RequestHistory(int unitId)
        {
            IsBusy = true;
            UnitsModel.Instance.RequestUnitsHistory(unitId, UnitHistoryReceived);
        }

        void UnitHistoryReceived(UnitHistoryItemDtoCollection history)
        {
            if (history == null)
                return;

            // Null DTO entries are dropped before projection, and sorting is ascending by
            // ChangeTime, so the oldest change comes first.
            ChangesHistoryItems = history.UnitHistoryItems.Where(item => item != null).Select(item => new ChangeHistoryItemViewModel(item.ChangeTimeUtc, item.DeviceId, item.Login)).Where(item => item != null).OrderBy(item => item.ChangeTime).ToList();

            IsBusy = false;
        }
    }
}
