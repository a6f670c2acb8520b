using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Scout.Explorer.Modules.Map.GeocodingSearch
{
	/// <summary>
	/// Represents a view of search result list.
	/// </summary>
	public partial class GeocodingSearchResultsView
	{
		#region Fields

		/// <summary>
		/// Represents the value of C key state.
		/// </summary>
		private bool _isCDown;

		/// <summary>
		/// Represents the value of CTRL key state.
		/// </summary>
		private bool _isCtrlDown;

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the result view model, with a loaded resource string search results.
		/// </summary>
		public GeocodingSearchResultsViewModel ViewModel
		{
			get { return DataContext as GeocodingSearchResultsViewModel; }
			set { DataContext = value; }
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Creates a new instance of the <see cref="GeocodingSearchResultsView"/>.
		/// </summary>
		public GeocodingSearchResultsView()
		{
			InitializeComponent();
		}

		#endregion
		
		#region Event handlers

		/// <summary>
		/// Handles key press actions.
		/// </summary>
		private void ResultsView_OnKeyDown(object sender, KeyEventArgs e)
		{
			if (ViewModel == null)
			{
				return;
			}

			// Modifier state is read from the keyboard rather than from the event key, because
			// Ctrl may already be held when C arrives.
			bool isCtrlDown = (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control;
			bool isCDown = e.Key == Key.C;
			if (isCtrlDown)
			{
				_isCtrlDown = true;
			}
			if (isCDown)
			{
				_isCDown = true;
			}
		}

		/// <summary>
		/// Handles key release actions.
		/// </summary>
		private void ResultsView_OnKeyUp(object sender, KeyEventArgs e)
		{
			if (ViewModel == null)
			{
				return;
			}

			// Ctrl counts as released when the control modifier is no longer reported, whichever
			// key raised this event.
			bool isCtrlUp = (Keyboard.Modifiers & ModifierKeys.Control) != ModifierKeys.Control;
			bool isCUp = e.Key == Key.C;
			if (isCtrlUp)
			{
				_isCtrlDown = false;
			}
			if (isCUp)
			{
				_isCDown = false;
			}
			// The copy fires once when the combination is released: either Ctrl is released while
			// C is still down, or C is released while Ctrl is still down.
			if (isCtrlUp && _isCDown || _isCtrlDown && isCUp)
			{
				ViewModel.CopySelectedResultToClipboardCommand.Execute();
			}
		}

		/// <summary>
		/// Opens the Nominatim copyright notification URL.
		/// </summary>
		private void LinkTextBlock_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			Process.Start("http://www.openstreetmap.org/copyright");
		}

		/// <summary>
		/// Changes the mouse cursor over a link text block over the URL to a pointing hand.
		/// </summary>
		private void LinkTextBlock_OnMouseEnter(object sender, MouseEventArgs e)
		{
			TextBlock linkTextBlock = sender as TextBlock;
			if (linkTextBlock != null)
			{
				linkTextBlock.Cursor = Cursors.Hand;
			}
		}

		/// <summary>
		/// Changes the mouse cursor back to the default.
		/// </summary>
		private void LinkTextBlock_OnMouseLeave(object sender, MouseEventArgs e)
		{
			TextBlock linkTextBlock = sender as TextBlock;
			if (linkTextBlock != null)
			{
				// Clearing the cursor lets the control fall back to the cursor inherited from its
				// parent.
				linkTextBlock.Cursor = null;
			}
		}
		
		#endregion
	}
}
