/*
 * Holds the unit groups listed in a drop-down menu, the group currently picked and the menu
 * height, for a view to bind to. Selection and height raise change notifications on every set,
 * while the group list is taken in the constructor and does not.
 */
namespace Scout.Explorer.Modules.OnlineData {
    #region

    using System;
    using System.Collections.ObjectModel;
    using Infrastructure.Client;

    #endregion

    public class DropDownMenuViewModel : ViewModelBase {
        private ObservableCollection<Plugins.Core.Client.Units.UnitGroupViewModel> unitGroups;

        private Plugins.Core.Client.Units.UnitGroupViewModel _selectedGroup;

        private double _height;

        /// <summary>
        /// A null list is rejected here, so UnitGroups starts non-null, but the setter accepts null
        /// later.
        /// </summary>
        public DropDownMenuViewModel(
            ObservableCollection<Plugins.Core.Client.Units.UnitGroupViewModel> unitGroups) {
            if (unitGroups == null) {
                throw new ArgumentNullException("unitGroups");
            }
            this.UnitGroups = unitGroups;
        }

        public ObservableCollection<Plugins.Core.Client.Units.UnitGroupViewModel> UnitGroups {
            get {
                return this.unitGroups;
            }
            // Raises no property change, so a binding notices a replaced list only if something
            // else makes it refresh.
            set {
                this.unitGroups = value;
            }
        }

        public Plugins.Core.Client.Units.UnitGroupViewModel SelectedGroup {
            get {
                return _selectedGroup;
            }
            set {
                // Not checked against UnitGroups, and it notifies even when the same group is set
                // again.
                _selectedGroup = value;
                this.RaisePropertyChanged("SelectedGroup");
            }
        }

        public double Height {
            get {
                return this._height;
            }
            set {
                this._height = value;
                this.RaisePropertyChanged("Height");
            }
        }
    }
}
