using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using Scout.Explorer.Modules.Map.Layer.GeocodingSearch;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Commands;
using Scout.Plugins.Core.ForwardGeocoding;
using Scout.Plugins.Map.Client;

namespace Scout.Explorer.Modules.Map.GeocodingSearch
{
	/// <summary>
	/// Represents a view model containing geocoding search results.
	/// </summary>
	public sealed class GeocodingSearchResultsViewModel : ViewModelBase
	{
		#region Fields

		/// <summary>
		/// Represents all possible results.
		/// </summary>
		private IReadOnlyList<GeocodingSearchResultItemViewModel> _allResults;

		/// <summary>
		/// Represents the selected result.
		/// </summary>
		private GeocodingSearchResultItemViewModel _selectedResult;

		/// <summary>
		/// Represents the object that handles the search layer.
		/// </summary>
		private readonly GeocodingSearchLayer _geocodingSearchLayer;

		/// <summary>
		/// Represents the action that is performed when the clear results button is pressed.
		/// </summary>
		private readonly Action _onResultsClearAction;

		/// <summary>
		/// Determines if the result list is visible.
		/// </summary>
		private bool _isVisible;

		/// <summary>
		/// Determines if all results are shown.
		/// </summary>
		private bool _allResultsShown;

		/// <summary>
		/// Determines if the error has occurred while retrieving search results.
		/// </summary>
		private bool _hasError;

		/// <summary>
		/// Contains the error message text.
		/// </summary>
		private string _errorText;

		/// <summary>
		/// Determines if the results are being loaded.
		/// </summary>
		private bool _isLoading;

		#endregion

		#region Properties

		/// <summary>
		/// Gets the resulting geocoding search items.
		/// </summary>
		public ObservableCollection<GeocodingSearchResultItemViewModel> GeocodingSearchResults { get; }

		/// <summary>
		/// Gets or sets the value specifying if the result list is visible.
		/// </summary>
		public bool IsVisible
		{
			get { return _isVisible; }
			private set
			{
				_isVisible = value;
				RaisePropertyChanged(nameof(IsVisible));

				// Update the view's binding to the has-any-result property, because it might have been changed in the previous search result
				RaisePropertyChanged(nameof(HasAnyResult));
			}
		}

		/// <summary>
		/// Gets the value specifying if any geocoding search results are shown.
		/// </summary>
		public bool HasAnyResult => GeocodingSearchResults.Count > 0;

		/// <summary>
		/// Gets or sets the value specifying if all geocoding search results are shown.
		/// </summary>
		public bool AllResultsShown
		{
			get { return _allResultsShown; }
			private set
			{
				_allResultsShown = value;
				RaisePropertyChanged(nameof(AllResultsShown));

				// Update the view's binding to the command, because it might have been inactivated in the previous search result
				ShowAllResultsCommand.RaiseCanExecuteChanged();
			}
		}

		/// <summary>
		/// Gets or sets the value specifying if an error occurred while retrieving search results.
		/// </summary>
		public bool HasError
		{
			get { return _hasError; }
			private set
			{
				_hasError = value;
				RaisePropertyChanged(nameof(HasError));
			}
		}

		/// <summary>
		/// Gets or sets the error message text.
		/// </summary>
		public string ErrorText
		{
			get { return _errorText; }
			private set
			{
				_errorText = value;
				RaisePropertyChanged(nameof(ErrorText));
			}
		}

		/// <summary>
		/// Gets or sets the value specifying if the results are being loaded.
		/// </summary>
		public bool IsLoading
		{
			get { return _isLoading; }
			set
			{
				_isLoading = value;
				RaisePropertyChanged(nameof(IsLoading));
			}
		}

		/// <summary>
		/// Gets the command that displays all results.
		/// </summary>
		public DelegateCommand ShowAllResultsCommand { get; }

		/// <summary>
		/// Gets the command that clears search results.
		/// </summary>
		public DelegateCommand ClearResultsCommand { get; }

		/// <summary>
		/// Gets the command that copies the selected search result to clipboard.
		/// </summary>
		public DelegateCommand CopySelectedResultToClipboardCommand { get; }

		#endregion

		#region Constructors

		/// <summary>
		/// Creates a new instance of the <see cref="GeocodingSearchResultsViewModel"/> class.
		/// </summary>
		internal GeocodingSearchResultsViewModel(GeocodingSearchLayer geocodingSearchLayer, Action onResultsClearAction)
		{
			_geocodingSearchLayer = geocodingSearchLayer;
			_onResultsClearAction = onResultsClearAction;
			_allResults = new ReadOnlyList<GeocodingSearchResultItemViewModel>();
			GeocodingSearchResults = new ObservableCollection<GeocodingSearchResultItemViewModel>();
			ShowAllResultsCommand = new DelegateCommand(ShowAllResults, () => !AllResultsShown);
			ClearResultsCommand = new DelegateCommand(ClearResults);
			CopySelectedResultToClipboardCommand = new DelegateCommand(CopySelectedResultToClipboard);
		}

		#endregion

		#region Methods

		#region Public methods

		/// <summary>
		/// Processes the loading stage of getting search results.
		/// </summary>
		internal void ProcessLoading()
		{
			GeocodingSearchResults.Clear();
			_allResults = new ReadOnlyList<GeocodingSearchResultItemViewModel>();
			UnselectResult();
			HasError = false;
			ErrorText = string.Empty;
			// Setting visibility also refreshes HasAnyResult, which is now false because the list
			// was just cleared.
			IsVisible = true;
			IsLoading = true;
			// While loading there is nothing to expand, so the "show all" command is disabled.
			AllResultsShown = true;
			// Raised explicitly because Clear and Add notify the collection, not the property, and
			// the button bound to the property needs re-evaluation.
			RaisePropertyChanged(nameof(GeocodingSearchResults));	// Makes the "Clear results" button visible
		}

		/// <summary>
		/// Processes the resulting search items if they are found.
		/// </summary>
		internal void ProcessResults(IReadOnlyList<ForwardGeocodingPlaceInfo> geocodingPlaces)
		{
			// Null places are skipped, so the item count can be lower than the number of places
			// received.
			IReadOnlyList<GeocodingSearchResultItemViewModel> allResults = CreateResults(geocodingPlaces);
			_allResults = allResults;
			foreach (GeocodingSearchResultItemViewModel result in _allResults)
			{
				// Only 5 results are allowed in a collapsed state. This code must NOT only allow 5 results, but also get
				// rid of any addition to the result list, because it is possible to "show all" only once in each list.
				if (GeocodingSearchResults.Count >= 5)
				{
					break;
				}
				GeocodingSearchResults.Add(result);
			}
			// Expansion stays available only when some results were held back; with five or fewer
			// results it is disabled.
			AllResultsShown = _allResults.Count == GeocodingSearchResults.Count;

			RaisePropertyChanged(nameof(GeocodingSearchResults));	// Makes the "Clear results" button visible

			// If there is only 1 found search item, pretend that it has been clicked, 
			// because this means that user expects to see only 1 map result location.
			// The search result will still be kept in a collection and can be viewed in a list, but the location
			// will be instantly centered at the location of the found place.
			if (_allResults.Count == 1)
			{
				// With a single result it is selected and then double-selected, which centres the
				// map, draws it and reduces the list to that one item.
				GeocodingSearchResults[0]?.SelectResultCommand.Execute();
				GeocodingSearchResults[0]?.DoubleSelectResultCommand.Execute();
			}
			// Loading ends only after any automatic selection has been drawn.
			IsLoading = false;
		}

		/// <summary>
		/// Processes the failed stage of getting search results. This may be caused due to requests limit overflow
		/// or incorrect user name assignment for the Nominatim plugin used.
		/// </summary>
		internal void ProcessFailure(string errorText)
		{
			GeocodingSearchResults.Clear();
			_allResults = new ReadOnlyList<GeocodingSearchResultItemViewModel>();
			UnselectResult();
			HasError = true;
			ErrorText = errorText;
			// An error leaves no hidden results, so the expansion command is disabled.
			AllResultsShown = true;
			RaisePropertyChanged(nameof(GeocodingSearchResults));	// Makes the "Clear results" button visible
			IsLoading = false;
			// The list is shown so the error text can be seen even when it was cleared before.
			IsVisible = true;
		}

		#endregion

		#region Commands

		/// <summary>
		/// Displays all search results.
		/// </summary>
		private void ShowAllResults()
		{
			// Clearing first avoids duplicating the five items already shown.
			GeocodingSearchResults.Clear();
			foreach (GeocodingSearchResultItemViewModel result in _allResults)
			{
				GeocodingSearchResults.Add(result);
			}
			AllResultsShown = true;
			RaisePropertyChanged(nameof(GeocodingSearchResults));	// Makes the "Clear results" button visible
		}

		/// <summary>
		/// Clears the loaded search results.
		/// </summary>
		private void ClearResults()
		{
			// Hidden first so that HasAnyResult is refreshed, and the owner is notified only after
			// the layer has been erased.
			IsVisible = false;
			GeocodingSearchResults.Clear();
			_allResults = new ReadOnlyList<GeocodingSearchResultItemViewModel>();
			RaisePropertyChanged(nameof(GeocodingSearchResults));	// Makes the "Clear results" button visible
			UnselectResult();
			_onResultsClearAction.Invoke();
		}

		/// <summary>
		/// Copies the address of the selected search result to clipboard.
		/// </summary>
		private void CopySelectedResultToClipboard()
		{
			_selectedResult?.CopyAddressToClipboard();
		}

		#endregion

		#region Result selection methods

		/// <summary>
		/// Processes the item selection action if the item has not been clicked before.
		/// </summary>
		private void ProcessResultSelection(GeocodingSearchResultItemViewModel newSelectedResult)
		{
			// The map is centred on every click, including a repeated click on the already
			// selected item, which skips redrawing.
			MapsController.Instance.SetMapCenter(newSelectedResult.ResultLocation, null);
			if (_selectedResult == newSelectedResult)
			{
				return;
			}
			UnselectResult();

			// "Location" type values are not returned in public Nominatim API, however some unknown API flaw allowed this API  
			// to return location whenever the "park" class is searched. Later this has been fixed, preventing map 
			// crashes whenever "park" place class is requested.
			if (newSelectedResult.GeoObject != null)
			{
				// The outline is drawn only when the object has locations and is not of the
				// location type; a null location list also passes this test.
				if (newSelectedResult.GeoObject.Locations?.Count != 0
					&& newSelectedResult.GeoObject.Type != ForwardGeocodingGeoObjectType.Location)
				{
					_geocodingSearchLayer.DrawGeoObject(newSelectedResult.GeoObject);
				}
			}

			// The marker is drawn for every new selection, with or without an outline.
			_geocodingSearchLayer.DrawMarker(newSelectedResult.ResultLocation);
			_selectedResult = newSelectedResult;
		}

		/// <summary>
		/// Clears search results by leaving only the double-clicked place in the list and also processes
		/// the selection of a preferred result.
		/// </summary>
		private void ProcessResultDoubleSelection(GeocodingSearchResultItemViewModel newSelectedResult)
		{
			// Only the chosen item remains; the others stay in the full list and are not shown
			// again until a new search.
			GeocodingSearchResults.Clear();
			GeocodingSearchResults.Add(newSelectedResult);
			AllResultsShown = true;
			RaisePropertyChanged(nameof(GeocodingSearchResults));	// Makes the "Clear results" button visible
		}

		/// <summary>
		/// Clears the current result selection.
		/// </summary>
		private void UnselectResult()
		{
			if (_selectedResult == null)
			{
				return;
			}
			// The item's highlight and both the outline and the marker are erased together so the
			// map and list stay in step.
			_selectedResult.UnselectResult();
			_geocodingSearchLayer.EraseGeoObject();
			_geocodingSearchLayer.EraseMarker();
			_selectedResult = null;
		}

		#endregion

		#region Helper methods

		/// <summary>
		/// Creates address search results.
		/// </summary>
		private IReadOnlyList<GeocodingSearchResultItemViewModel> CreateResults(
			IReadOnlyList<ForwardGeocodingPlaceInfo> geocodingPlaces)
		{
			// The capacity is an upper bound because null places are skipped.
			List<GeocodingSearchResultItemViewModel> results = new List<GeocodingSearchResultItemViewModel>(geocodingPlaces.Count);
			foreach (ForwardGeocodingPlaceInfo geocodingPlace in geocodingPlaces)
			{
				if (geocodingPlace == null)
				{
					continue;
				}
				string roadWithHouseNumber = JoinStrings(" ", geocodingPlace.Road, geocodingPlace.HouseNumber);
				string placeClassWithType = JoinStrings(" ", geocodingPlace.PlaceClass, geocodingPlace.Type);
				string otherPartOfAddress = JoinStrings(" ",
					geocodingPlace.Suburb,
					geocodingPlace.City,
					geocodingPlace.StateDistrict,
					geocodingPlace.State,
					geocodingPlace.Country);

				GeocodingSearchResultItemViewModel result = new GeocodingSearchResultItemViewModel(
					roadWithHouseNumber,
					otherPartOfAddress,
					placeClassWithType,
					geocodingPlace.Location,
					geocodingPlace.GeoObject,
					ProcessResultSelection,
					ProcessResultDoubleSelection);

				results.Add(result);
			}
			return new ReadOnlyList<GeocodingSearchResultItemViewModel>(results);
		}

		/// <summary>
		/// Joins string using static separator.
		/// </summary>
		private static string JoinStrings(string separator, params string[] strings)
		{
			string joinedString = string.Empty;
			foreach (string str in strings)
			{
				if (!string.IsNullOrWhiteSpace(str))
				{
					joinedString += str + separator;
				}
			}
			// TrimEnd removes trailing separator characters, so "Main St" and "12" join as "Main
			// St 12"; an all-empty input gives an empty string.
			joinedString = joinedString.TrimEnd(separator.ToCharArray());
			return joinedString;
		}

		#endregion
		
		#endregion
	}
}
