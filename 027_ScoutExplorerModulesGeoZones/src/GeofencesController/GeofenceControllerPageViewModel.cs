using System;
using System.Collections.ObjectModel;
using System.Linq;
using Scout.Explorer.Modules.GeoZones.GeofencesController.GroupEditor;
using Scout.Explorer.Modules.GeoZones.GeofencesController.Questions;
using Scout.Explorer.Modules.GeoZones.Properties;
using Scout.Infrastructure;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Dialog;
using Scout.Infrastructure.Client.Dialog.Message;
using Scout.Infrastructure.Geo;
using Scout.Plugins.Core.Geofences;

namespace Scout.Explorer.Modules.GeoZones.GeofencesController
{
    /// <summary>
    /// The page of geofences (V0/geofences): groups, a filtered page of zones with its count, and
    /// the page's edits (comment, delete) saved together; the visible zones feed the map layer of
    /// the context.
    /// </summary>
    public class GeofenceControllerPageViewModel : ContentViewModel
    {
        private const int PageSize = 100;

        // "All" stands first in the group list and asks for zones of every group (GroupId null).
        private readonly GeofenceGroupViewModel _allGroups = new GeofenceGroupViewModel(new GeofenceGroupDto { Name = Resources.GeofenceControllerViewModel_GroupAll });
        private ObservableCollection<GeofenceGroupViewModel> _groups = new ObservableCollection<GeofenceGroupViewModel>();
        private ObservableCollection<GeofenceViewModel> _geofences = new ObservableCollection<GeofenceViewModel>();
        private GeofenceGroupViewModel _selectedGroup;
        private GeofenceViewModel _selectedGeofence;
        private string _filterText;
        private int _pageNumber;
        private int _pageCount;

        public GeofenceControllerPageViewModel(GeofenceControllerContext context)
            : base(context)
        {
            _selectedGroup = _allGroups;
            LoadCommand = new DelegateCommand(Load, () => !IsBusy);
            SaveCommand = new DelegateCommand(Save, () => !IsBusy);
            PreviousPageCommand = new DelegateCommand(() => ChangePage(_pageNumber - 1), () => !IsBusy && _pageNumber > 0);
            NextPageCommand = new DelegateCommand(() => ChangePage(_pageNumber + 1), () => !IsBusy && _pageNumber + 1 < _pageCount);
            ChangeCommentCommand = new DelegateCommand<GeofenceViewModel>(ChangeComment, g => g != null && g.CanEdit);
            CalculateAreaCommand = new DelegateCommand<GeofenceViewModel>(CalculateArea, g => g != null);
            DeleteGeofenceCommand = new DelegateCommand<GeofenceViewModel>(DeleteGeofence, g => g != null && g.CanDelete);
            ChangeGroupCommand = new DelegateCommand<GeofenceViewModel>(ChangeGroup, g => g != null && g.CanEdit);
            IsBusyChanged += (s, e) => InvalidateCommands();
        }

        public override string Title
        {
            get { return Resources.Controller_Title; }
        }

        public event EventHandler SelectedGroupChanged;
        public event EventHandler SelectedGeofenceChanged;

        public DelegateCommand LoadCommand { get; }
        public DelegateCommand SaveCommand { get; }
        public DelegateCommand PreviousPageCommand { get; }
        public DelegateCommand NextPageCommand { get; }
        public DelegateCommand<GeofenceViewModel> ChangeCommentCommand { get; }
        public DelegateCommand<GeofenceViewModel> CalculateAreaCommand { get; }
        public DelegateCommand<GeofenceViewModel> DeleteGeofenceCommand { get; }
        public DelegateCommand<GeofenceViewModel> ChangeGroupCommand { get; }

        public ObservableCollection<GeofenceGroupViewModel> Groups
        {
            get { return _groups; }
            private set
            {
                _groups = value;
                RaisePropertyChanged(nameof(Groups));
            }
        }

        /// <summary>
        /// The group whose zones are listed; the editor adds new zones to it (null for "All").
        /// </summary>
        public GeofenceGroupViewModel SelectedGroup
        {
            get { return _selectedGroup; }
            set
            {
                if (_selectedGroup == value)
                    return;
                _selectedGroup = value;
                RaisePropertyChanged(nameof(SelectedGroup));
                SelectedGroupChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public GeofenceGroupViewModel TargetGroup
        {
            get { return _selectedGroup == _allGroups ? null : _selectedGroup; }
        }

        public ObservableCollection<GeofenceViewModel> Geofences
        {
            get { return _geofences; }
            private set
            {
                _geofences = value;
                RaisePropertyChanged(nameof(Geofences));
            }
        }

        /// <summary>
        /// A zone chosen in the grid is selected and shown on the map.
        /// </summary>
        public GeofenceViewModel SelectedGeofence
        {
            get { return _selectedGeofence; }
            set
            {
                if (_selectedGeofence == value)
                    return;
                _selectedGeofence = value;
                RaisePropertyChanged(nameof(SelectedGeofence));
                if (value != null)
                    Context.Layer.FocusGeoZone(value);
                SelectedGeofenceChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public string FilterText
        {
            get { return _filterText; }
            set
            {
                _filterText = value;
                RaisePropertyChanged(nameof(FilterText));
            }
        }

        /// <summary>
        /// Shown from 1; kept from 0 for the request.
        /// </summary>
        public int PageNumber
        {
            get { return _pageNumber + 1; }
        }

        public int PageCount
        {
            get { return _pageCount; }
        }

        /// <summary>
        /// Groups (into the context too) and every visible zone, which is handed to the map layer.
        /// </summary>
        public void LoadGroupsAndVisibleGeofences()
        {
            Request(r => r.GetGeofenceGroups(), collection =>
            {
                var groups = (collection?.GeofenceGroups ?? new GeofenceGroupDto[0]).Where(g => g != null)
                    .Select(g => new GeofenceGroupViewModel(g)).ToList();
                Context.SetGroups(groups);
                var selectedId = TargetGroup?.GroupId;
                Groups = new ObservableCollection<GeofenceGroupViewModel>(new[] { _allGroups }.Concat(groups));
                SelectedGroup = groups.FirstOrDefault(g => g.GroupId == selectedId) ?? _allGroups;
            });
            Request(r => r.GetAllVisibleGeofences(), collection =>
            {
                if (collection?.Geofences == null)
                    return;
                Context.Layer.SetGeoZones(collection.Geofences.Where(g => g != null).Select(g => new GeofenceViewModel(g)).ToArray());
            });
        }

        private void Load()
        {
            _pageNumber = 0;
            var countRequest = new GetGeofencesCountRequest { FilterText = FilterText, GroupId = TargetGroup?.GroupId };
            Request(r => r.GetGeofencesCount(countRequest), response =>
            {
                _pageCount = response == null ? 0 : (response.Count + PageSize - 1) / PageSize;
                RaisePropertyChanged(nameof(PageCount));
                LoadPage();
            });
        }

        private void LoadPage()
        {
            var request = new GetPageGeofencesRequest { FilterText = FilterText, GroupId = TargetGroup?.GroupId, PageNumber = _pageNumber, PageSize = PageSize };
            Request(r => r.GetPageGeofences(request), collection =>
            {
                SelectedGeofence = null;
                Geofences = new ObservableCollection<GeofenceViewModel>(
                    (collection?.Geofences ?? new GeofenceDto[0]).Where(g => g != null).Select(g => new GeofenceViewModel(g)));
                RaisePropertyChanged(nameof(PageNumber));
                InvalidateCommands();
            });
        }

        /// <summary>
        /// Unsaved edits of the page are lost on another page, so the user is asked first.
        /// </summary>
        private void ChangePage(int pageNumber)
        {
            Action change = () =>
            {
                _pageNumber = pageNumber;
                LoadPage();
            };
            if (!Geofences.Any(g => g.IsChanged || g.IsDeleted))
            {
                change();
                return;
            }
            DialogHelper.ShowQuestion(Resources.Controller_SavePageChangesQuestion, result =>
            {
                if (result == true)
                    change();
            });
        }

        /// <summary>
        /// Sends the page's edited zones and the ids of the deleted ones in one request.
        /// </summary>
        private void Save()
        {
            var updated = Geofences.Where(g => g.IsChanged && !g.IsDeleted).ToArray();
            var deleted = Geofences.Where(g => g.IsDeleted).ToArray();
            if (updated.Length == 0 && deleted.Length == 0)
                return;
            var request = new SaveGeofencePageChangesRequest
            {
                UpdatedGeofences = updated.Select(g => g.GeofenceDto).ToArray(),
                DeletedGeofencesIds = deleted.Select(g => g.GeofenceId).ToArray()
            };
            Request(r => r.SaveGeofencePageChanges(request), response =>
            {
                if (response == null || !response.Result)
                {
                    DialogHelper.ShowAlertMessage(response?.ErrorText ?? Resources.Controller_FoundedErrorsTitle);
                    return;
                }
                foreach (var geofence in updated)
                {
                    OnSaved(geofence);
                }
                foreach (var geofence in deleted)
                {
                    Context.Layer.RemoveGeofence(geofence);
                    Geofences.Remove(geofence);
                }
            });
        }

        private void ChangeComment(GeofenceViewModel geofence)
        {
            DialogHelper.ShowPrompt(string.Format(Resources.GeoZoneCommentDialog_TitleTemplate, geofence.Name), text =>
            {
                if (text != null)
                    geofence.Description = text;
            }, text: geofence.Description);
        }

        private void CalculateArea(GeofenceViewModel geofence)
        {
            var squareMeters = GisHelper.CalcSquareKm2(geofence.DrawingLocations) * 1000000;
            var message = squareMeters >= 10000
                ? string.Format(Resources.Controller_AreaHa, Math.Round(squareMeters / 10000, 2))
                : string.Format(Resources.Controller_AreaSqMeters, Math.Round(squareMeters));
            DialogHelper.ShowMessage(message, Resources.Controller_AreaTitle, MessageButtons.OK);
        }

        /// <summary>
        /// Marks a zone of the page deleted (it goes with the next save); a zone picked on the map
        /// by the editor (not on the page) is deleted on the server at once.
        /// </summary>
        public void DeleteGeofence(GeofenceViewModel geofence)
        {
            var question = new GeofenceDeleteQuestionsViewModel { MessageText = string.Format(Resources.GeofenceModule_DeleteGeofenceQuestion, geofence.Name) };
            DialogHelper.ShowCustomMessage(Resources.Controller_DeleteZoneCommand, MessageButtons.YesNo,
                new GeofenceDeleteQuestionsView { Model = question }, result =>
                {
                    if (result != true)
                        return;
                    if (Geofences.Contains(geofence))
                    {
                        geofence.IsDeleted = true;
                        Context.Layer.RemoveGeofence(geofence);
                        return;
                    }
                    var request = new SaveGeofencePageChangesRequest { UpdatedGeofences = new GeofenceDto[0], DeletedGeofencesIds = new[] { geofence.GeofenceId } };
                    Request(r => r.SaveGeofencePageChanges(request), response =>
                    {
                        if (response != null && response.Result)
                            Context.Layer.RemoveGeofence(geofence);
                    });
                });
        }

        /// <summary>
        /// The zone moves to the group chosen in the dialog; the groups ticked there get copies.
        /// </summary>
        private void ChangeGroup(GeofenceViewModel geofence)
        {
            var dialog = new GeofenceCopyGroupViewModel(Groups.Where(g => g != _allGroups).ToList(), geofence);
            DialogHelper.ShowWindow(new GeofenceCopyGroupView { Model = dialog }, dialog, result =>
            {
                if (result != true)
                    return;
                var target = dialog.SelectedGeofenceGroup;
                if (target != null && target.GroupId != geofence.GroupId)
                {
                    var request = new MoveGeofenceToGroupRequest { GeofenceId = geofence.GeofenceId, TargetGroupId = target.GroupId };
                    Request(r => r.MoveGeofenceToGroup(request), response =>
                    {
                        if (response == null || !response.Result)
                            return;
                        geofence.GroupId = target.GroupId;
                        geofence.GroupName = target.Name;
                    });
                }
                var copies = dialog.GetCopiedGeofences;
                if (copies.Length == 0)
                    return;
                var added = new GeofenceDtoCollection { Geofences = copies.Select(g => g.GeofenceDto).ToArray() };
                Request(r => r.AddGeofences(added), response =>
                {
                    if (response?.Ids == null || !response.Result)
                        return;
                    for (var i = 0; i < copies.Length && i < response.Ids.Length; i++)
                    {
                        copies[i].GeofenceId = response.Ids[i];
                        OnSaved(copies[i]);
                    }
                });
            });
        }

        private void InvalidateCommands()
        {
            LoadCommand.RaiseCanExecuteChanged();
            SaveCommand.RaiseCanExecuteChanged();
            PreviousPageCommand.RaiseCanExecuteChanged();
            NextPageCommand.RaiseCanExecuteChanged();
        }
    }
}
