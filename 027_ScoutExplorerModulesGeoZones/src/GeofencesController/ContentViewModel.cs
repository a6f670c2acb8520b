using System;
using System.Threading.Tasks;
using Scout.Infrastructure;
using Scout.Infrastructure.Client.Async;
using Scout.Infrastructure.Repositories;
using Scout.Plugins.Core.Geofences;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Explorer.Docking;

namespace Scout.Explorer.Modules.GeoZones.GeofencesController
{
    /// <summary>
    /// The view model an IContentView of the geofence panel shows: the page of zones or the zone
    /// being edited. Each is docked by GeoZonesModule beside the geofence tree.
    /// </summary>
    public abstract class ContentViewModel : ViewModelBase, IDockable
    {
        protected readonly GeofenceControllerContext Context;

        protected ContentViewModel(GeofenceControllerContext context)
        {
            Context = context;
        }

        /// <summary>
        /// The layer keys zones by id and may hold another instance of the same zone (the visible
        /// zones are loaded apart from the page), so the old drawing goes before the new one.
        /// </summary>
        protected void UpdateOnLayer(GeofenceViewModel geofence)
        {
            Context.Layer.RemoveGeofence(geofence);
            Context.Layer.UpdateGeozone(geofence);
        }

        /// <summary>
        /// After a save: a later revert returns to the saved zone, which is no longer changed and
        /// is drawn anew.
        /// </summary>
        protected void OnSaved(GeofenceViewModel geofence)
        {
            geofence.SaveNewInitialState();
            geofence.IsChanged = false;
            UpdateOnLayer(geofence);
        }

        protected static IGeofencesRepository GetRepository()
        {
            return RepositoryController.Instance?.GetRepository<IGeofencesRepository>();
        }

        /// <summary>
        /// Runs a repository call off the UI thread and hands its result back on it; a failure is
        /// handled by the exception policy and gives the default result.
        /// </summary>
        protected void Request<T>(Func<IGeofencesRepository, T> call, Action<T> callback)
        {
            IsBusy = true;
            Task.Factory.StartNew(() =>
            {
                try
                {
                    var repository = GetRepository();
                    return repository == null ? default(T) : call(repository);
                }
                catch (Exception ex)
                {
                    ExceptionPolicy.Instance?.HandleException(ex);
                    return default(T);
                }
            }).ContinueWithUi(result =>
            {
                IsBusy = false;
                callback(result);
            });
        }

        #region IDockable

        public abstract string Title { get; }

        public bool CanUserClose
        {
            get { return true; }
        }

        /// <summary>
        /// Raised when the user closes the docked panel, so the module can follow.
        /// </summary>
        public event EventHandler Closed;

        public void OnUserClosing(ref bool cancel)
        {
            Closed?.Invoke(this, EventArgs.Empty);
        }

        #endregion
    }
}
