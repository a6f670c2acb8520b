using System;
using System.Windows;
using System.Windows.Media;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Geo;
using Scout.Plugins.Core.ForwardGeocoding;

namespace Scout.Explorer.Modules.Map.GeocodingSearch
{
	/// <summary>
	/// Represents a view model of a single geocoding search result item.
	/// </summary>
	public sealed class GeocodingSearchResultItemViewModel : ViewModelBase
	{
		#region Constants

		/// <summary>
		/// Represents the default background color of one result item.
		/// </summary>
		private static readonly SolidColorBrush DefaultBackgroundColor = new SolidColorBrush(Colors.White);

		/// <summary>
		/// Represents the background color of one result item when it is selected.
		/// </summary>
		private static readonly SolidColorBrush SelectedBackgroundColor = new SolidColorBrush(
			Color.FromArgb(byte.MaxValue, byte.MaxValue, byte.MaxValue, 192));

		#endregion

		#region Fields

		/// <summary>
		/// Represents the action that is being performed when a result is being selected.
		/// </summary>
		private readonly Action<GeocodingSearchResultItemViewModel> _onResultSelectionAction;

		/// <summary>
		/// Represents the action that is being performed when a result is being double-selected.
		/// </summary>
		private readonly Action<GeocodingSearchResultItemViewModel> _onResultDoubleSelectionAction;

		/// <summary>
		/// Determines if the result is selected.
		/// </summary>
		private bool _isSelected;

		/// <summary>
		/// Determines if the result is double-selected.
		/// </summary>
		private bool _isDoubleSelected;

		#endregion

		#region Properties

		/// <summary>
		/// Gets the background color of the result item.
		/// </summary>
		public SolidColorBrush BackgroundColor => _isSelected && !_isDoubleSelected
			? SelectedBackgroundColor
			: DefaultBackgroundColor;

		/// <summary>
		/// Gets the road with the house number.
		/// </summary>
		public string RoadWithHouseNumber { get; }

		/// <summary>
		/// Gets the other part of the address.
		/// </summary>
		public string OtherPartOfAddress { get; }

		/// <summary>
		/// Gets the place class with the type.
		/// </summary>
		public string PlaceClassWithType { get; }

		/// <summary>
		/// Gets or sets the command that sets the result as selected.
		/// </summary>
		public DelegateCommand SelectResultCommand { get; set; }

		/// <summary>
		/// Gets or sets the command that sets the result as double-selected.
		/// </summary>
		public DelegateCommand DoubleSelectResultCommand { get; set; }

		/// <summary>
		/// Represents the location of the result.
		/// </summary>
		internal readonly Location ResultLocation;
		
		/// <summary>
		/// Represents the object from a search result.
		/// </summary>
		internal readonly ForwardGeocodingGeoObject GeoObject;

		#endregion

		#region Constructors

		/// <summary>
		/// Creates a new instance of the <see cref="GeocodingSearchResultItemViewModel"/> class.
		/// </summary>
		internal GeocodingSearchResultItemViewModel(
			string roadWithHouseNumber,
			string otherPartOfAddress,
			string placeClassWithType,
			Location resultLocation,
			ForwardGeocodingGeoObject geoObject,
			Action<GeocodingSearchResultItemViewModel> onResultSelectionAction,
			Action<GeocodingSearchResultItemViewModel> onResultDoubleSelectionAction)
		{
			RoadWithHouseNumber = roadWithHouseNumber;
			// The leading dash separates the two parts only when a road part exists, so an address
			// without a road starts directly with the remaining part.
			OtherPartOfAddress = !string.IsNullOrWhiteSpace(roadWithHouseNumber)
				? $" – {otherPartOfAddress}"
				: otherPartOfAddress;
			// The place class is shown in parentheses after the address, and an empty class yields
			// an empty string rather than "()".
			PlaceClassWithType = !string.IsNullOrWhiteSpace(placeClassWithType)
				? $" ({placeClassWithType})"
				: string.Empty;
			ResultLocation = resultLocation;
			GeoObject = geoObject;
			_onResultSelectionAction = onResultSelectionAction;
			_onResultDoubleSelectionAction = onResultDoubleSelectionAction;
			// The commands call back into the owning list view model, which must be given non-null
			// actions because they are invoked without a check.
			SelectResultCommand = new DelegateCommand(SelectResult);
			DoubleSelectResultCommand = new DelegateCommand(DoubleSelectResult);
		}

		#endregion

		#region Methods

		/// <summary>
		/// Sets this result item as unselected.
		/// </summary>
		internal void UnselectResult()
		{
			// Both flags are reset together so the background returns to the default even after a
			// double selection.
			_isSelected = false;
			_isDoubleSelected = false;
			RaisePropertyChanged(nameof(BackgroundColor));
		}

		/// <summary>
		/// Copies the denoted result item address to clipboard.
		/// </summary>
		internal void CopyAddressToClipboard()
		{
			// The dash is added here again, so when a road exists the copied text carries the
			// separator twice, and without a road it starts with the dash.
			string copiedText = $"{RoadWithHouseNumber} – {OtherPartOfAddress}";
			try
			{
				// Clipboard.SetText can throw when another process holds the clipboard, and a
				// failed copy is ignored rather than surfaced.
				Clipboard.SetText(copiedText);
			}
			catch (Exception)
			{
				// No error processing required for regular scenario
			}
		}

		/// <summary>
		/// Sets this result item as selected.
		/// </summary>
		private void SelectResult()
		{
			// The flag is set before raising the change so that the binding reads the highlighted
			// background.
			_isSelected = true;
			RaisePropertyChanged(nameof(BackgroundColor));
			// The owner centres the map, draws the marker and records this item as selected.
			_onResultSelectionAction.Invoke(this);
		}
		
		/// <summary>
		/// Sets this result item as double-selected.
		/// </summary>
		private void DoubleSelectResult()
		{
			// A double-selected item keeps the default background, because the background is
			// highlighted only while selected and not double-selected.
			_isSelected = true;
			_isDoubleSelected = true;
			RaisePropertyChanged(nameof(BackgroundColor));
			// The owner then reduces the list to this single item.
			_onResultDoubleSelectionAction.Invoke(this);
		}

		#endregion
	}
}
