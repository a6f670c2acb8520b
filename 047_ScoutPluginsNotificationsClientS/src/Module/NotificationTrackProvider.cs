/*
 * Tracks the built track view models by RequestId so that only the newest one keeps a visible
 * history. Start subscribes to TracksModel removal events, and Stop unsubscribes and clears the
 * dictionary. Every handler defers its work with BeginInvokeInUiThread, so the dictionary is
 * changed only inside those deferred actions.
 */
using System;
using System.Collections.Generic;
using Scout.Infrastructure.Client.Async;
using Scout.Plugins.Core.Client.Tracks;

namespace Scout.Plugins.Notifications.Client.Studio.Module
{
	public sealed class NotificationTrackProvider
	{
		private readonly Dictionary<Guid, TrackViewModel> _builtTracks;

		public NotificationTrackProvider()
		{
			_builtTracks = new Dictionary<Guid, TrackViewModel>();
		}

		public void Start()
		{
			TracksModel.Instance.UserTrackRemoveEvent += OnUserTrackChartRemove;
			TracksModel.Instance.AllTrackRemovedEvent += OnAllTracksRemoved;
		}

		public void Stop()
		{
			TracksModel.Instance.UserTrackRemoveEvent -= OnUserTrackChartRemove;
			TracksModel.Instance.AllTrackRemovedEvent -= OnAllTracksRemoved;

			_builtTracks.Clear();
		}

		public void OnTrackBuilt(TrackViewModel trackViewModel)
		{
			void OnTrackBuilt()
			{
				if (trackViewModel == null)
					return;

				// Hide other track histories
				foreach (var item in _builtTracks)
				{
					var track = item.Value;

					// Busy tracks, tracks without draw options, and tracks already hidden are
					// skipped, so a busy track stays visible.
					if (track?.DrawOptions == null || track.IsBusy || !track.DrawOptions.IsVisible)
						continue;

					track.DrawOptions.IsVisible = false;
				}

				// Dictionary.Add throws if this RequestId is already present.
				_builtTracks.Add(trackViewModel.RequestId, trackViewModel);
			}

			new Action(OnTrackBuilt).BeginInvokeInUiThread();
		}

		private void OnUserTrackChartRemove(object sender, TrackEventArgs e)
		{
			void OnUserTrackChartRemove()
			{
				// Only the removed track's entry is dropped, and the visibility of the other
				// tracks is not restored.
				if (e?.Track != null)
					_builtTracks.Remove(e.Track.RequestId);
			}

			new Action(OnUserTrackChartRemove).BeginInvokeInUiThread();
		}

		private void OnAllTracksRemoved(object sender, EventArgs e)
		{
			void OnAllTracksRemoved()
			{
				_builtTracks.Clear();
			}

			new Action(OnAllTracksRemoved).BeginInvokeInUiThread();
		}
	}
}
