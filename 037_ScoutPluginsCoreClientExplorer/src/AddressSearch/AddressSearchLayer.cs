/*
 * Shows the street address of a map point that the user double-clicks. The layer attaches its
 * double-click handler to whichever map it is moved onto and asks the geocoding model for the
 * address of the clicked location. The text then appears in a message dialog on the UI thread. A
 * busy flag, shared by the click handler and the request continuation, lets only one lookup run at
 * a time, and clicks made during a lookup are dropped.
 */
using System.Threading;
using Scout.Infrastructure.Client.Async;
using Scout.Infrastructure.Client.Dialog;
using Scout.Infrastructure.Geo;
using Scout.Plugins.Core.Client.Geocoding;
using Scout.Plugins.Core.Geocoding;
using Scout.Plugins.Map.Client.Layers;
using Scout.Plugins.Map.Client.Map;

namespace Scout.Plugins.Core.Client.Explorer.AddressSearch
{
    public class AddressSearchLayer : ILayer
    {
        private bool _isProcessing;
        public int ZIndex => 999;

        /// <summary>
        /// Removes the handler from the old map before adding it to the new one, so the layer
        /// listens to at most one map; either argument may be null.
        /// </summary>
        public void ChangeMap(IMap oldMap, IMap newMap)
        {
            if (oldMap != null)
            {
                oldMap.RemoveHandlerMouseDoubleClick(OnMapDoubleClick);
            }

            if (newMap != null)
            {
                newMap.AddHandlerMouseDoubleClick(this, OnMapDoubleClick);
            }
        }

        private void OnMapDoubleClick(object sender, LocationEventArgs e)
        {
            // This unlocked read is a quick early exit; the flag is checked again under the lock
            // so that two clicks cannot both claim it.
            if (_isProcessing)
            {
                return;
            }
            lock (this)
            {
                if (_isProcessing)
                {
                    return;
                }

                _isProcessing = true;
            }
            // A click with no location must clear the flag again, or every later click would be
            // ignored.
            if (e == null || !e.Location.HasValue)
            {
                lock (this)
                {
                    _isProcessing = false;
                }
                return;
            }

            GeocodingModel.Instance.RequestAddress(e.Location.Value).ContinueWith(task =>
            {
                try
                {
                    // Reading Result rethrows a faulted request inside the try block, so the
                    // finally still clears the flag.
                    var response = task.Result;
                    // Failed or empty responses show nothing, and the flag is still cleared in the
                    // finally block.
                    if (response == null || !response.IsSuccessfull || string.IsNullOrEmpty(response.AddressText))
                    {
                        return;
                    }
                    Thread.Sleep(300);
                    ThreadExtensions.BeginInvokeInUiThread(() => DialogHelper.ShowMessage(response.AddressText));
                }
                finally
                {
                    lock (this)
                    {
                        _isProcessing = false;
                    }
                }
            });
        }
    }
}
