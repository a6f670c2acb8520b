/*
 * Lets the user copy one geofence into other geofence groups through a dialog. Checking a group's
 * box in the view calls CopyToGroup, which adds a cloned geofence for that group to a pending
 * list, and unchecking calls UnCopyToGroup, which takes it out again. Changes to FilterText
 * replace the grid's filter with a name match. Save and Cancel raise Completed with true or false,
 * and the caller then reads GetCopiedGeofences.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Dialog;
using Scout.Infrastructure.Geo;
using Telerik.Windows.Data;

namespace Scout.Explorer.Modules.GeoZones.GeofencesController.GroupEditor
{
    public partial class GeofenceCopyGroupView
    {
        /// <summary>
        /// The change callback means every set, including one from a binding, reapplies the grid
        /// filter. The default value is null.
        /// </summary>
        public static readonly DependencyProperty FilterTextProperty = DependencyProperty.Register("FilterText", typeof(string), typeof(GeofenceCopyGroupView), new PropertyMetadata(null, new PropertyChangedCallback(OnFiltersTextChanged)));

        public GeofenceCopyGroupView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Both reads and writes go straight to DataContext, so this is null whenever DataContext
        /// holds another type. The check handlers below assume it is set.
        /// </summary>
        public GeofenceCopyGroupViewModel Model
        {
            get => DataContext as GeofenceCopyGroupViewModel;
            set => DataContext = value;
        }

        private void GroupItemChecked(object sender, RoutedEventArgs e)
        {
            // The group id travels in the checkbox Tag. Convert.ToInt32 accepts a boxed int or a
            // numeric string and turns a null Tag into 0.
            var groupId = Convert.ToInt32(((CheckBox)sender).Tag);

            Model.CopyToGroup(groupId);
        }

        private void GroupItemUnchecked(object sender, RoutedEventArgs e)
        {
            var groupId = Convert.ToInt32(((CheckBox)sender).Tag);

            Model.UnCopyToGroup(groupId);
        }

        public string FilterText
        {
            get => (string)GetValue(FilterTextProperty);
            set => SetValue(FilterTextProperty, value);
        }

        private static void OnFiltersTextChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            (obj as GeofenceCopyGroupView)?.ApplyFiltering(e.NewValue as string);
        }

        /// <summary>
        /// Nothing is filtered while GridView or its descriptor collection is null.
        /// </summary>
        internal void ApplyFiltering(string filterText)
        {
            var filters = GridView?.FilterDescriptors;
            if (filters == null)
            {
                return;
            }

            // Clearing first keeps exactly one descriptor, so each new text replaces the old
            // filter instead of stacking on it.
            filters.Clear();

            // Keeps rows whose Name contains the text; for example, "North" keeps "North Yard".
            var filterDescriptor = new FilterDescriptor(nameof(GeofenceGroupViewModel.Name), FilterOperator.Contains, filterText);
            filters.Add(filterDescriptor);
        }
    }

    public class GeofenceCopyGroupViewModel : ViewModelBase, IDialog
    {
        private readonly GeofenceViewModel _selectedGeofence;
        /// <summary>
        /// Starts at 0 and is post-decremented per copy, so copies get ids 0, -1, -2 and so on.
        /// </summary>
        private int _currentId;

        internal GeofenceViewModel SelectedGeofence => _selectedGeofence;

        private readonly DialogHeaderSettings _headerSettings;
        private readonly DialogFooterSettings _footerSettings;
        public event EventHandler<DialogResultEventArgs> Completed;
        /// <summary>
        /// Holds the pending copies in the order their groups were checked.
        /// </summary>
        private System.Collections.Generic.List<GeofenceViewModel> _copiedGeofenceList;

        public GeofenceViewModel[] GetCopiedGeofences => _copiedGeofenceList.ToArray();

        private ObservableCollection<GeofenceGroupViewModel> _availableGeofenceGroups;

        public ObservableCollection<GeofenceGroupViewModel> AvailableGeofenceGroups
        {
            get => _availableGeofenceGroups;
            private set
            {
                _availableGeofenceGroups = value;
                RaisePropertyChanged(nameof(AvailableGeofenceGroups));
            }
        }

        private GeofenceGroupViewModel _selectedGeofenceGroup;

        public GeofenceGroupViewModel SelectedGeofenceGroup
        {
            get => _selectedGeofenceGroup;
            set
            {
                _selectedGeofenceGroup = value;
                RaisePropertyChanged(nameof(SelectedGeofenceGroup));
            }
        }

        public GeofenceCopyGroupViewModel(ICollection<GeofenceGroupViewModel> allGroups, GeofenceViewModel geofence)
        {
            _copiedGeofenceList = new System.Collections.Generic.List<GeofenceViewModel>();

            // Only groups whose CanAdd is true are offered as targets.
            var items = allGroups.Where(x => x.CanAdd);
            AvailableGeofenceGroups = new ObservableCollection<GeofenceGroupViewModel>(items);
            // Preselects the geofence's own group when it is offered, otherwise the first group,
            // or null when the list is empty.
            SelectedGeofenceGroup = AvailableGeofenceGroups.Any(x => x.GroupId == geofence.GroupId)
                ? AvailableGeofenceGroups.FirstOrDefault(x => x.GroupId == geofence.GroupId)
                : AvailableGeofenceGroups.FirstOrDefault();

            _selectedGeofence = geofence;

            _headerSettings = new DialogHeaderSettings(Properties.Resources.GeofenceModule_CopyGeofence);

            var saveCommand = new Scout.Infrastructure.Client.Commands.DelegateCommand(SaveGeofenceGroup);
            var cancelCommand = new Scout.Infrastructure.Client.Commands.DelegateCommand(Cancel);
            var cancelButton = DialogButton.CreateCancelButton(cancelCommand, false);
            var saveButton = DialogButton.CreateSaveButton(saveCommand, false);
            _footerSettings = new DialogFooterSettings(new[] { cancelButton, saveButton });
        }

        public void CopyToGroup(int groupId)
        {
            var geofenceGroup = this.GetGroupById(groupId);

            // Name, color and type come from the source geofence, while group id and name come
            // from the target, which must be in AvailableGeofenceGroups.
            var copy = GeofenceViewModel.CreateNewGeofenceViewModel(_currentId--, SelectedGeofence.Name, SelectedGeofence.Color, SelectedGeofence.Type, geofenceGroup.GroupId, geofenceGroup.Name);

            // Null locations become an empty array. The copy gets its own array, so resizing or
            // reassigning entries in it leaves the source array unchanged.
            var locations = SelectedGeofence.Locations ?? Array.Empty<Location>();
            copy.Locations = new Location[locations.Length];
            Array.Copy(locations, copy.Locations, locations.Length);

            // A missing OuterArea becomes a new Area built from its default value.
            copy.OuterArea = new Area(SelectedGeofence.OuterArea.GetValueOrDefault());
            copy.Thickness = SelectedGeofence.Thickness;
            copy.Color = System.Windows.Media.Color.FromArgb(SelectedGeofence.Color.A, SelectedGeofence.Color.R, SelectedGeofence.Color.G, SelectedGeofence.Color.B);

            _copiedGeofenceList.Add(copy);
        }

        public void UnCopyToGroup(int groupId)
        {
            // Removes the first pending copy for that group. If there is none, FirstOrDefault
            // yields null and the list is left unchanged.
            var toRemove = _copiedGeofenceList.FirstOrDefault(x => x.GroupId == groupId);
            _copiedGeofenceList.Remove(toRemove);
        }

        public GeofenceGroupViewModel GetGroupById(int groupId)
        {
            return AvailableGeofenceGroups.FirstOrDefault(x => x.GroupId == groupId);
        }

        private void SaveGeofenceGroup()
        {
            // Reports true to the dialog host. The pending copies stay readable through
            // GetCopiedGeofences.
            Completed?.Invoke(this, new DialogResultEventArgs(true));
        }

        private void Cancel()
        {
            // Reports false. With no subscriber, neither button does anything.
            Completed?.Invoke(this, new DialogResultEventArgs(false));
        }

        public DialogHeaderSettings HeaderSettings => _headerSettings;

        public DialogFooterSettings FooterSettings => _footerSettings;
    }
}
