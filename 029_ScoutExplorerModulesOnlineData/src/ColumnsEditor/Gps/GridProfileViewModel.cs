/*
 * Wraps one grid profile for editing and keeps two lists of its chosen columns: the profile's
 * GridColumnOption array, and an observable collection of column view models that the constructor
 * builds from that array. The add, remove, reorder and sort actions copy the array, change the
 * copy and assign a new array back, rather than editing it in place. Column edits reach this
 * object through a handler that copies each column view model's IsChanged flag, and renaming sets
 * IsChanged directly.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Scout.Infrastructure.Client;
using Scout.Plugins.Core.Client.Settings.GridProfilesSettings;

namespace Scout.Explorer.Modules.OnlineData.ColumnsEditor.Gps
{
    public class GridProfileViewModel : ViewModelBase
    {
        #region MEMBERS
        /// <summary>
        /// Set once by the constructor and may be null; the add and remove actions check for null,
        /// while the other members use it without checking.
        /// </summary>
        private readonly GridProfile _profileSetting;
        private ObservableCollection<GridProfilesSettings.GridColumnOptionsViewModel> _selectedColumns;
        private GridProfilesSettings.GridColumnOptionsViewModel _currentSelectedColumn;

        #endregion

        #region PROPERTIES

        public GridProfile ProfileSetting
        {
            get { return _profileSetting; }
        }

        #endregion

        #region ACTIONS

        public void AddSelectedColumn(GridProfilesSettings.GridColumnOptionsViewModel option)
        {
            if (option == null || ProfileSetting == null)
            {
                return;
            }
            // The current array is copied into a list, the new setting is appended, and the result
            // is stored as a new array; the view model is then added to the bound collection.
            var selectedColumns = new System.Collections.Generic.List<GridColumnOption>(ProfileSetting.SelectedColumns) {option.Setting};
            ProfileSetting.SelectedColumns = selectedColumns.ToArray();
            SelectedColumns.Add(option);
        }

        public void RemoveSelectedColumn(GridProfilesSettings.GridColumnOptionsViewModel option)
        {
            // The early return when the setting is absent means List.Remove below always finds a
            // match; it drops only the first occurrence, and only the array is rewritten.
            if (option == null || ProfileSetting == null || !ProfileSetting.SelectedColumns.Contains(option.Setting))
            {
                return;
            }
            var selectedColumns = new System.Collections.Generic.List<GridColumnOption>(ProfileSetting.SelectedColumns);
            selectedColumns.Remove(option.Setting);
            ProfileSetting.SelectedColumns = selectedColumns.ToArray();
        }

        public void ReorderColumns()
        {
            // OrderBy is stable, so options with equal Order keep their array order; the loop then
            // renumbers the same option objects from zero, e.g. orders 5, 2, 9 become 0, 1, 2.
            var ordered = ProfileSetting.SelectedColumns.OrderBy(option => option.Order).ToArray();

            for (var i = 0; i < ordered.Length; i++)
            {
                ordered[i].Order = i;
            }

            ProfileSetting.SelectedColumns = ordered;
        }

        #endregion

        #region BINDINGS

        public Guid Id
        {
            get { return ProfileSetting.Id; }
        }

        public string Name
        {
            get { return ProfileSetting.Name; }
            set
            {
                ProfileSetting.Name = value;
                RaisePropertyChanged("Name");
                IsChanged = true;
            }
        }

        public ObservableCollection<GridProfilesSettings.GridColumnOptionsViewModel> SelectedColumns
        {
            get { return _selectedColumns; }
            set { _selectedColumns = value; }
        }

        public GridProfilesSettings.GridColumnOptionsViewModel CurrentSelectedColumn
        {
            get { return _currentSelectedColumn; }
            set
            {
                _currentSelectedColumn = value;
                RaisePropertyChanged("CurrentSelectedColumn");
            }
        }

        #endregion

        public GridProfileViewModel(GridProfile profileSetting)
        {
            SelectedColumns = new ObservableCollection<GridProfilesSettings.GridColumnOptionsViewModel>();

            _profileSetting = profileSetting;
            if (ProfileSetting != null && ProfileSetting.SelectedColumns != null)
            {
                foreach (var option in ProfileSetting.SelectedColumns)
                {
                    var viewModel = new GridProfilesSettings.GridColumnOptionsViewModel(option);
                    // The child's flag is copied, not combined, so a column reporting IsChanged as
                    // false also sets this profile's flag to false.
                    viewModel.PropertyChanged += (s, e) =>
                    {
                        if (e.PropertyName == "IsChanged")
                        {
                            IsChanged = viewModel.IsChanged;
                        }
                    };
                    SelectedColumns.Add(viewModel);
                }
            }
        }

        public void SortColumnsByOrder()
        {
            // Rebuilds the bound collection in Order sequence by clearing and re-adding it, then
            // sorts the array the same way; unlike ReorderColumns, the Order values themselves are
            // not changed.
            var orderedViewModels = SelectedColumns.OrderBy(item => item.Order).ToList();
            SelectedColumns.Clear();
            foreach (var item in orderedViewModels)
            {
                SelectedColumns.Add(item);
            }
            var orderedOptions = ProfileSetting.SelectedColumns.OrderBy(item => item.Order).ToList();
            ProfileSetting.SelectedColumns = orderedOptions.ToArray();
        }
    }
}
