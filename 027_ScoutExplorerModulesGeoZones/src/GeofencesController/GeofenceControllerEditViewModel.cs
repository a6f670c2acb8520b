using System;
using System.Collections.ObjectModel;
using System.Linq;
using Scout.Explorer.Modules.GeoZones.Properties;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Dialog;
using Scout.Plugins.Core.Geofences;

namespace Scout.Explorer.Modules.GeoZones.GeofencesController
{
    /// <summary>
    /// The zones drawn or edited on the map since the last save: new ones (id 0 or below) are
    /// added on the server, the others saved as page changes; cancel puts them back.
    /// </summary>
    public class GeofenceControllerEditViewModel : ContentViewModel
    {

        public GeofenceControllerEditViewModel(GeofenceControllerContext context)
            : base(context)
        {
            Geofences = new ObservableCollection<GeofenceViewModel>();
            SaveCommand = new DelegateCommand(Save, () => !IsBusy && Geofences.Count > 0);
            CancelCommand = new DelegateCommand(Cancel, () => !IsBusy);
            IsBusyChanged += (s, e) => InvalidateCommands();
            Closed += (s, e) => Cancel();
        }

        public override string Title
        {
            get { return Resources.Controller_EditMode; }
        }

        /// <summary>
        /// Raised after a save or a cancel, when nothing is left to edit.
        /// </summary>
        public event EventHandler Completed;

        public ObservableCollection<GeofenceViewModel> Geofences { get; }

        public DelegateCommand SaveCommand { get; }
        public DelegateCommand CancelCommand { get; }

        public void AddGeofence(GeofenceViewModel geofence)
        {
            if (geofence == null || Geofences.Contains(geofence))
                return;
            Geofences.Add(geofence);
            InvalidateCommands();
        }

        private void Save()
        {
            var added = Geofences.Where(g => g.GeofenceId <= 0).ToArray();
            var updated = Geofences.Where(g => g.GeofenceId > 0).ToArray();
            if (added.Length > 0)
            {
                var collection = new GeofenceDtoCollection { Geofences = added.Select(g => g.GeofenceDto).ToArray() };
                Request(r => r.AddGeofences(collection), response =>
                {
                    if (response?.Ids == null || !response.Result)
                    {
                        DialogHelper.ShowAlertMessage(response?.ErrorText ?? Resources.Controller_FoundedErrorsTitle);
                        return;
                    }
                    // The layer keys zones by id, so a zone drawn under its temporary id is
                    // taken off before it gets the server's id.
                    for (var i = 0; i < added.Length && i < response.Ids.Length; i++)
                    {
                        Context.Layer.RemoveGeofence(added[i]);
                        added[i].GeofenceId = response.Ids[i];
                        Saved(added[i]);
                    }
                });
            }
            if (updated.Length > 0)
            {
                var request = new SaveGeofencePageChangesRequest { UpdatedGeofences = updated.Select(g => g.GeofenceDto).ToArray(), DeletedGeofencesIds = new int[0] };
                Request(r => r.SaveGeofencePageChanges(request), response =>
                {
                    if (response == null || !response.Result)
                    {
                        DialogHelper.ShowAlertMessage(response?.ErrorText ?? Resources.Controller_FoundedErrorsTitle);
                        return;
                    }
                    foreach (var geofence in updated)
                        Saved(geofence);
                });
            }
        }

        private void Saved(GeofenceViewModel geofence)
        {
            OnSaved(geofence);
            Geofences.Remove(geofence);
            InvalidateCommands();
            if (Geofences.Count == 0)
                Completed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// New zones leave the map, edited ones take back their saved shape.
        /// </summary>
        private void Cancel()
        {
            foreach (var geofence in Geofences.ToArray())
            {
                if (geofence.GeofenceId <= 0)
                {
                    Context.Layer.RemoveGeofence(geofence);
                }
                else
                {
                    geofence.ReturnToInitialState();
                    UpdateOnLayer(geofence);
                }
            }
            Geofences.Clear();
            InvalidateCommands();
            Completed?.Invoke(this, EventArgs.Empty);
        }

        private void InvalidateCommands()
        {
            SaveCommand.RaiseCanExecuteChanged();
            CancelCommand.RaiseCanExecuteChanged();
        }
    }
}
