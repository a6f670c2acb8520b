/*
 * Holds the state behind a map geocoding search box: whether the box is shown, its column width,
 * the typed text and the command that runs a forward-geocoding query. When search runs, it reads
 * the current map area through an injected function and builds a preferred area from it. It then
 * sends the request and hands loading, failure or result states to a results view-model that it
 * owns. The results view-model gets a callback that empties the text and refocuses the box.
 * Showing the box asks the view to focus it, and hiding it clears the results.
 */
namespace Scout.Explorer.Modules.Map.GeocodingSearch
{
    using Scout.Infrastructure.Client.Commands;
    using Scout.Explorer.Modules.Map.Layer.GeocodingSearch;
    using Scout.Infrastructure.Geo;
    using System;
    using System.Text.RegularExpressions;
    using Scout.Explorer.Modules.Map.MapArea;
    using System.Windows;
    using Scout.Explorer.Modules.Map.Properties;
    using Scout.Plugins.Core.Client.ForwardGeocoding;
    using Scout.Infrastructure.Client.Async;
    using Scout.Infrastructure.Client;
    using Scout.Infrastructure.Logging;
    using Scout.Plugins.Core.ForwardGeocoding;

    /// <summary>
    /// Represents the geocoding search view-model.
    /// </summary>
    public sealed class GeocodingSearchViewModel : ViewModelBase
    {
        /// <summary>
        /// The width of the geocoding search box when visible, in pixels.
        /// </summary>
        public static readonly int GeocodingSearchWidth = 350;

        /// <summary>
        /// Width used while the box is shown, built from GeocodingSearchWidth, so the column is 350
        /// pixels.
        /// </summary>
        private static readonly GridLength VisibleGeocodingSearchBoxWidth = new GridLength(GeocodingSearchWidth);

        /// <summary>
        /// While hidden the column sizes itself to its content instead of a fixed width.
        /// </summary>
        private static readonly GridLength HiddenGeocodingSearchBoxWidth = GridLength.Auto;

        /// <summary>
        /// Called each time a search runs, so the query uses the map area current at that moment; a
        /// null result cancels the search.
        /// </summary>
        private readonly Func<Area?> _getActualCurrentMapAreaFunction;

        private readonly GeocodingSearchResultsViewModel _geocodingSearchResultsViewModel;

        /// <summary>
        /// Raised when the geocoding search box visibility state is changed.
        /// </summary>
        public static event EventHandler<OnGeocodingSearchVisibleChangedArgs> OnGeocodingSearchVisibleChanged;

        /// <summary>
        /// Raised when geocoding search box focus is required.
        /// </summary>
        public event Action OnGeocodingSearchBoxFocus;

        /// <summary>
        /// Gets the geocoding search results view-model.
        /// </summary>
        public GeocodingSearchResultsViewModel GeocodingSearchResultsViewModel => _geocodingSearchResultsViewModel;

        /// <summary>
        /// Gets the geocoding search command.
        /// </summary>
        public DelegateCommand SearchAddressCommand { get; }

        /// <summary>
        /// Backing field for IsVisible; GeocodingSearchBoxWidth is derived from it.
        /// </summary>
        private bool _isVisible;

        /// <summary>
        /// Gets or sets a value indicating whether the visibility state is visible.
        /// </summary>
        public bool IsVisible
        {
            get
            {
                return _isVisible;
            }
            set
            {
                _isVisible = value;
                // The width is computed from IsVisible, so bindings to it are told to refresh
                // along with the flag.
                RaisePropertyChanged($"{nameof(GeocodingSearchBoxWidth)}");
                RaisePropertyChanged($"{nameof(IsVisible)}");
                // The event is static, so handlers get changes from every instance; the sender
                // tells them which one changed.
                OnGeocodingSearchVisibleChanged?.Invoke(this, new OnGeocodingSearchVisibleChangedArgs(_isVisible));
                if (_isVisible)
                {
                    FocusGeocodingSearchBox();
                }
                else
                {
                    // Hiding the box also drops any shown results.
                    GeocodingSearchResultsViewModel.ClearResultsCommand.Execute();
                }
            }
        }

        /// <summary>
        /// Gets the geocoding search box width, in pixels.
        /// </summary>
        public GridLength GeocodingSearchBoxWidth
        {
            get
            {
                if (!IsVisible)
                {
                    return HiddenGeocodingSearchBoxWidth;
                }
                else
                {
                    return VisibleGeocodingSearchBoxWidth;
                }
            }
        }

        private string _searchAddressText;

        /// <summary>
        /// Gets or sets the text used for searching.
        /// </summary>
        public string SearchAddressText
        {
            get
            {
                return _searchAddressText;
            }
            set
            {
                _searchAddressText = value;
                // IsSearchAddressTextEmpty is derived from the text, so its bindings are refreshed
                // with it.
                RaisePropertyChanged($"{nameof(IsSearchAddressTextEmpty)}");
                RaisePropertyChanged($"{nameof(SearchAddressText)}");

                // Makes the command re-check CanSearchAddress, so the search button enables or
                // disables as the user types.
                SearchAddressCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Gets a value indicating whether the search address text box is empty.
        /// </summary>
        public bool IsSearchAddressTextEmpty
        {
            get
            {
                // Uses IsNullOrEmpty, unlike CanSearchAddress: text of "   " is not empty here,
                // yet it cannot be searched.
                return string.IsNullOrEmpty(SearchAddressText);
            }
        }

        /// <summary>
        /// Initializes a new instance of <see cref="GeocodingSearchViewModel"/> class with specified geocoding search layer.
        /// </summary>
        /// <param name="geocodingSearchLayer">Geocoding search layer to use in geocoding search results view-model.</param>
        /// <param name="getActualCurrentMapAreaFunction">Function which returns an actual current map area.</param>
        internal GeocodingSearchViewModel(
            GeocodingSearchLayer geocodingSearchLayer,
            Func<Area?> getActualCurrentMapAreaFunction
        )
        {
            _getActualCurrentMapAreaFunction = getActualCurrentMapAreaFunction;
            // ApplyClearResults is handed over as a callback, so the results view-model can reset
            // this view-model's text and focus.
            _geocodingSearchResultsViewModel = new GeocodingSearchResultsViewModel(
                geocodingSearchLayer,
                new Action(ApplyClearResults)
            );

            // CanSearchAddress gates SearchAddress; the setter of SearchAddressText triggers the
            // re-check.
            SearchAddressCommand = new DelegateCommand(SearchAddress, CanSearchAddress);
        }

        /// <summary>
        /// Returns <b>true</b> if name of the place can be searched, otherwise <b>false</b>.
        /// </summary>
        /// <returns><b>True</b> if search address text is not null, empty or whitespace; otherwise <b>false</b>.</returns>
        public bool CanSearchAddress()
        {
            return !string.IsNullOrWhiteSpace(SearchAddressText);
        }

        private void ApplyClearResults()
        {
            // Goes through the property setter, so the empty-state flag and the command's enabled
            // state update as well.
            SearchAddressText = string.Empty;
            FocusGeocodingSearchBox();
        }

        private void FocusGeocodingSearchBox()
        {
            // The view subscribes to this event to move keyboard focus; with no subscriber nothing
            // happens.
            OnGeocodingSearchBoxFocus?.Invoke();
        }

        private void SearchAddress()
        {
            var actualCurrentMapArea = _getActualCurrentMapAreaFunction();
            // Without a known map area there is nothing to centre the search on, so the search
            // ends without any feedback.
            if (actualCurrentMapArea == null)
            {
                return;
            }
            // Checked again because the command can be executed without going through
            // CanSearchAddress.
            if (string.IsNullOrWhiteSpace(SearchAddressText))
            {
                return;
            }
            // Text needs at least one ASCII letter; for example "12345" or "--" shows the
            // no-results message and never calls the service.
            var regexMatchResult = Regex.IsMatch(SearchAddressText, "[a-zA-Z]");
            if (!regexMatchResult)
            {
                GeocodingSearchResultsViewModel.ProcessFailure(Resources.MapModule_GeocodingSearch_NoResultsText);
                return;
            }

            var currentMapArea = actualCurrentMapArea.Value;
            var currentMapCenter = currentMapArea.GetCenter();
            const double DEGREES_IN_50_km_ABS = 1.2;
            // Builds a box reaching 1.2 degrees from the map centre each way; for centre (48.0,
            // 11.0) the latitudes run 46.8 to 49.2 and the longitudes 9.8 to 12.2.
            var scope_50km_from_currentMapCenter = new Area(currentMapCenter.Latitude + DEGREES_IN_50_km_ABS,
                                                            currentMapCenter.Longitude - DEGREES_IN_50_km_ABS,
                                                            currentMapCenter.Latitude - DEGREES_IN_50_km_ABS,
                                                            currentMapCenter.Longitude + DEGREES_IN_50_km_ABS);
            // When the visible map already contains that box (zoomed out), the whole visible area
            // is preferred; when zoomed in, the fixed box is used so nearby places outside the
            // view still count.
            var preferredArea = currentMapArea.Contains(scope_50km_from_currentMapCenter)
                                ? currentMapArea : scope_50km_from_currentMapCenter;
            var geocodingSearchRequest = new ForwardGeocodingRequest(preferredArea, SearchAddressText);

            // Puts the results into a loading state before the asynchronous request, and the
            // response callback then replaces it.
            GeocodingSearchResultsViewModel.ProcessLoading();
            var forwardGeocodingTask = ForwardGeocodingSearcher.Search(geocodingSearchRequest);
            forwardGeocodingTask.ContinueWithUi(
                response =>
                {
                    // A missing response or any error code counts as service unavailable, and the
                    // request details and error text are logged.
                    if (response == null || response.ErrorCode != null)
                    {
                        GeocodingSearchResultsViewModel.ProcessFailure(Resources.MapModule_GeocodingSearch_ServiceUnavailableText);
                        LogManager.DebugLog?.Error("Failure to complete the search query."
                                     + $"{nameof(geocodingSearchRequest.SearchText)}: '{geocodingSearchRequest.SearchText}', "
                                     + $"{nameof(geocodingSearchRequest.PreferredArea)}.{nameof(geocodingSearchRequest.PreferredArea.NorthLatitude)}: "
                                     + $"{geocodingSearchRequest.PreferredArea.NorthLatitude}, "
                                     + $"{nameof(geocodingSearchRequest.PreferredArea)}.{nameof(geocodingSearchRequest.PreferredArea.SouthLatitude)}: "
                                     + $"{geocodingSearchRequest.PreferredArea.SouthLatitude}, "
                                     + $"{nameof(geocodingSearchRequest.PreferredArea)}.{nameof(geocodingSearchRequest.PreferredArea.WestLongitude)}: "
                                     + $"{geocodingSearchRequest.PreferredArea.WestLongitude}, "
                                     + $"{nameof(geocodingSearchRequest.PreferredArea)}.{nameof(geocodingSearchRequest.PreferredArea.EastLongitude)}: "
                                     + $"{geocodingSearchRequest.PreferredArea.EastLongitude}, "
                                     + $"{nameof(response.ErrorText)}: '{response?.ErrorText}'");
                        return;
                    }
                    // A successful response with no places is shown as no results rather than as a
                    // service failure.
                    if (response.PlacesInfo == null || response.PlacesInfo.Count == 0)
                    {
                        GeocodingSearchResultsViewModel.ProcessFailure(Resources.MapModule_GeocodingSearch_NoResultsText);
                        return;
                    }
                    GeocodingSearchResultsViewModel.ProcessResults(response.PlacesInfo);
                });
        }
    }
}
