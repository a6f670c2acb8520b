/*
 * View model for a dockable panel that holds the opened tracks and relays each track's centering,
 * removing and cancelling requests to listeners on the panel. The collection-changed handler hooks
 * an item's events when it enters Tracks and unhooks them when it leaves, so relaying follows the
 * collection's contents. Each relayed event carries the panel as sender and the item inside
 * TrackEventArgs. ChangePlayingTrack lets one track keep playing by stopping the others that can
 * stop.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Scout.Explorer.Modules.Tracks.Properties;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Explorer.Docking;
using Scout.Plugins.Core.Client.Tracks;

namespace Scout.Explorer.Modules.Tracks.Controller
{
    public class TracksControllerViewModel : ViewModelBase, IDockable
    {
        #region Fields

        /// <summary>
        /// Created once and never replaced, so the single CollectionChanged hook made in the
        /// constructor covers every later add, insert or remove.
        /// </summary>
        private readonly ObservableCollection<TracksControllerItemViewModel> _tracks;
        private Boolean _isVisible;

        #endregion

        #region Constructor

        public TracksControllerViewModel()
        {
            _tracks = new ObservableCollection<TracksControllerItemViewModel>();

            Tracks.CollectionChanged += TracksCollectionChanged;
        }

        #endregion

        #region Properties

        public ObservableCollection<TracksControllerItemViewModel> Tracks
        {
            get { return _tracks; }
        }

        public Boolean IsVisible
        {
            get
            {
                return _isVisible;
            }
            set
            {
                _isVisible = value;
            }
        }
        
        #endregion

        #region Methods

        private void TracksCollectionChanged(Object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e == null)
            {
                return;
            }

            // Old items are unhooked before new ones are hooked, so replacing an item with itself
            // leaves it subscribed exactly once.
            if (e.OldItems != null)
            {
                foreach (TracksControllerItemViewModel track in e.OldItems.OfType<TracksControllerItemViewModel>())
                {
                    UnsubscribeOnTrackEvents(track);
                }
            }

            if (e.NewItems != null)
            {
                foreach (TracksControllerItemViewModel track in e.NewItems.OfType<TracksControllerItemViewModel>())
                {
                    SubscribeOnTrackEvents(track);
                }
            }
        }

        private void SubscribeOnTrackEvents(TracksControllerItemViewModel item)
        {
            item.TrackCentering += OnTrackCentering;
            item.TrackRemoving += OnTrackRemoving;
            item.TrackCancelling += OnTrackCancelling;
        }

        private void UnsubscribeOnTrackEvents(TracksControllerItemViewModel item)
        {
            item.TrackCentering -= OnTrackCentering;
            item.TrackRemoving -= OnTrackRemoving;
            item.TrackCancelling -= OnTrackCancelling;
        }

        private void OnTrackCancelling(Object sender, EventArgs e)
        {
            // A sender that is not an item is ignored. The handler is copied to a local first so
            // that a listener removed between the null test and the call cannot cause a null
            // invocation; the other two relays follow the same pattern.
            var item = sender as TracksControllerItemViewModel;
            if (item == null)
            {
                return;
            }

            var handler = TrackCancelling;
            if (handler != null)
            {
                handler(this, new TrackEventArgs(item));
            }
        }
        
        private void OnTrackRemoving(Object sender, EventArgs e)
        {
            var item = sender as TracksControllerItemViewModel;
            if (item == null)
            {
                return;
            }

            var handler = TrackRemoving;
            if (handler != null)
            {
                handler(this, new TrackEventArgs(item));
            }
        }

        private void OnTrackCentering(Object sender, EventArgs e)
        {
            var item = sender as TracksControllerItemViewModel;
            if (item == null)
            {
                return;
            }

            var handler = TrackCentering;
            if (handler != null)
            {
                handler(this, new TrackEventArgs(item));
            }
        }

        #endregion

        #region Public methods

        public void AddTrack(TracksControllerItemViewModel track)
        {
            if (track == null)
            {
                return;
            }

            // Inserting at index 0 puts the latest track first in the list; a null track is
            // dropped without error.
            Tracks.Insert(0, track);
        }

        /// <summary>
        /// Останавливает воспроизведение всех остальных треков кроме пришедшего в качестве параметра
        /// </summary>
        public void ChangePlayingTrack(TracksControllerItemViewModel track)
        {
            foreach (TracksControllerItemViewModel item in Tracks)
            {
                // This is a reference comparison, so passing null stops every track that can stop.
                if (item != track)
                {
                    // CanStop guards Stop, so tracks that cannot stop now are left untouched.
                    if (item.CanStop)
                    {
                        item.Stop();
                    }
                }
            }
        }

        public void ClearAll()
        {
            Tracks.Clear();
        }

        #endregion

        #region Implementation of IDockable

        public String Title
        {
            get { return Resources.Controller_Title; }
        }

        public Boolean CanUserClose
        {
            get { return true; }
        }

        public event EventHandler Closed;
        /// <summary>
        /// Closing is not cancelled here: cancel keeps its incoming value, and Closed is raised so
        /// the owner can react.
        /// </summary>
        void IDockable.OnUserClosing(ref Boolean cancel)
        {
            if (Closed != null)
            {
                Closed(this, EventArgs.Empty);
            }
        }

        #endregion

        #region Events

        public event EventHandler<TrackEventArgs> TrackCentering;
        public event EventHandler<TrackEventArgs> TrackRemoving;
        public event EventHandler<TrackEventArgs> TrackCancelling;

        #endregion
    }
}
