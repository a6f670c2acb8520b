using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Scout.Explorer.Modules.Units.Grouping;
using Scout.Infrastructure.Client;
using Scout.Plugins.Core.Client.Units;

namespace Scout.Explorer.Modules.Units
{
    /// <summary>
    /// ViewModel of Populcontrol 
    /// </summary>
    public class GroupListViewModel : ViewModelBase
    {
        /// <summary>
        /// Gets Items in Group
        /// </summary>
        public ObservableCollection<PopupItemViewModel> Items { get; private set; }

        /// <summary>
        /// Raised from the SelectedUnit setter with the unit wrapped by the chosen item, after the
        /// property change is announced.
        /// </summary>
        public event EventHandler<UnitEventArgs> UnitSelected;

        /// <summary>
        /// Set Unit when it is selected.
        /// Raises unit selected
        /// </summary>
        public PopupItemViewModel SelectedUnit
        {
            get { return _selectedUnit; }
            set
            {
                // A null value clears the selection without raising UnitSelected, since there is
                // no unit to pass in the event args.
                _selectedUnit = value;
                RaisePropertyChanged("SelectedUnit");
                if (_selectedUnit != null) OnUnitSelected(new UnitEventArgs(_selectedUnit.Unit));
            }
        }

        public void OnUnitSelected(UnitEventArgs e)
        {
            var handler = UnitSelected;
            if (handler != null) handler(this, e);
        }

        public GroupListViewModel(Group group)
        {
            Items = new ObservableCollection<PopupItemViewModel>();
            // Only units that are not already selected get a row, so Items can be shorter than the
            // group.
            foreach (var i in group.Items.Select(x => x.Item).ToList()  )
            {
                var unit = i as UnitViewModel;
                if (unit != null && !unit.IsSelected)
                {
                    Items.Add(new PopupItemViewModel(unit));
                }
            }
            // Counts every item in the group, including skipped and non-unit items, so it can
            // exceed Items.Count.
            CountItems = group.Items.Length;
            ImageSource = new BitmapImage(new Uri("/Scout.Explorer.Modules.Units;component/Resources/cluster.png", UriKind.Relative));
        }

        /// <summary>
        /// ImageSource of the image depicted in the center of the Marker
        /// </summary>
        public ImageSource ImageSource { get; private set; }

        /// <summary>
        /// Number of units in Group
        /// </summary>
        public int CountItems { get; private set; }

        /// <summary>
        /// Selected unit in Group
        /// </summary>
        private PopupItemViewModel _selectedUnit;
    }
}
