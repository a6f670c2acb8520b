#region Using Directives

using System;
using System.Windows;
using System.Windows.Media;

#endregion

namespace Scout.Plugins.Notifications.Client.Studio.Module.Editor
{
	/// <summary>
	/// Base class for notification editor's tab pages
	/// </summary>
	public abstract class NotificationEditorTabViewModel : Scout.Infrastructure.Client.ViewModelBase
	{
		#region Fields

		private string _title;

		#region IsEnabled

		private bool _isEnabled;

		#endregion

		#region IsVisible

		private bool _isVisible;

		#endregion

		/// <summary>
		/// Determines if item is selected
		/// </summary>
		private bool _isSelected;

		/// <summary>
		/// Set by selecting the page and never cleared again; until it is set, StatusBrush stays
		/// neutral and the editor treats the page as not finished.
		/// </summary>
		private bool _isTouched;

		#endregion

		#region Public properties

		#region Title

		/// <summary>
		/// Display title of the page - in the radio button list
		/// </summary>
		public string Title
		{
			get
			{
				return _title;
			}
			set
			{
				_title = value;
				RaisePropertyChanged(nameof(Title));
			}
		}

		#endregion

		#endregion

		#region Public methods

		/// <summary>
		/// Constructor
		/// </summary>
		protected NotificationEditorTabViewModel( string title )
		{
			// These setters raise change notifications and refresh the brushes while the object is
			// still being constructed.
			Title = title;
			IsVisible = true;
			IsEnabled = true;
			IsValid = true;
		}

		#endregion

		#region Public attached properties

		#region IsValid

		/// <summary>
		/// Determines if the tab conent is valid - user can navigate to the next page
		/// </summary>
		public sealed override bool IsValid
		{
			get
			{
				return base.IsValid;
			}
			// Every validity change also refreshes the brushes, because StatusBrush depends on
			// IsValid.
			protected set
			{
				base.IsValid = value;
				RefreshBrushes();
			}
		}

		#endregion

		#region IsEnabled

		/// <summary>
		/// Determines if the page is enabled - atill visible, but disabled for selection
		/// </summary>
		public bool IsEnabled
		{
			get
			{
				return _isEnabled;
			}
			set
			{
				if ( _isEnabled == value ) return;
				_isEnabled = value;
				RaisePropertyChanged(nameof(IsEnabled));
				RefreshBrushes();
			}
		}

		#endregion

		#region IsVisible

		/// <summary>
		/// Determines if the page is visible - can be enabled / disabled
		/// </summary>
		public bool IsVisible
		{
			get
			{
				return _isVisible;
			}
			set
			{
				if ( _isVisible == value ) return;
				_isVisible = value;
				RaisePropertyChanged(nameof(IsVisible));
				RefreshBrushes();
			}
		}

		#endregion

		#region IsSelected

		/// <summary>
		/// Determines if item is selected
		/// </summary>
		public bool IsSelected
		{
			get
			{
				return _isSelected;
			}
			set
			{
				if ( _isSelected == value ) return;

				_isSelected = value;

				// Selecting a page marks it touched before the selection notifications go out, so
				// listeners already see IsTouched as true.
				if ( value )
				{
					IsTouched = true;
				}

				RaisePropertyChanged(nameof(IsSelected));
				RefreshBrushes();

				// Raised after the property and brush notifications, so handlers read the final
				// state.
				IsSelectedChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Rised when selection status was changed
		/// </summary>
		public event EventHandler IsSelectedChanged;

		#endregion

		#region IsTouched

		/// <summary>
		/// Determines if the page was touched - selected at least once
		/// </summary>
		public bool IsTouched
		{
			get
			{
				return _isTouched;
			}
			set
			{
				if ( _isTouched == value ) return;

				// A false value is ignored apart from the notifications, so once a page is touched
				// it stays touched.
				if ( value )
				{
					// Can be only set to true
					_isTouched = true;
					// Runs only on the first change to true; derived pages use it for lazy
					// initialisation.
					OnTouched();
				}

				RaisePropertyChanged(nameof(IsTouched));
				RefreshBrushes();
			}
		}

		protected virtual void OnTouched()
		{
		}

		#endregion

		#region StatusBrush

		/// <summary>
		/// Gets the status brush of the tab
		/// </summary>
		public Brush StatusBrush
		{
			get
			{
				// Disabled or untouched pages show neutral whatever their validity; only touched,
				// enabled pages show invalid or valid.
				return !IsEnabled || !IsTouched ? NotificationModuleColors.NeutralBrush : !IsValid ? NotificationModuleColors.InvalidBrush : NotificationModuleColors.ValidBrush;
			}
		}

		#endregion

		#region Brush

		/// <summary>
		/// Gets the item's brush
		/// </summary>
		public virtual Brush Brush
		{
			get
			{
				return !IsSelected ? NotificationModuleColors.UnselectedBrush : NotificationModuleColors.SelectedBrush;
			}
		}

		#endregion

		#region TextBrush

		/// <summary>
		/// Gets the text brush of the tab
		/// </summary>
		public virtual Brush TextBrush
		{
			get
			{
				return !IsSelected ? NotificationModuleColors.UnselectedTextBrush : NotificationModuleColors.SelectedTextBrush;
			}
		}

		#endregion

		#region BorderBrush

		/// <summary>
		/// Gets the item's border brush
		/// </summary>
		public Brush BorderBrush
		{
			get
			{
				return NotificationModuleColors.LineBrush;
			}
		}

		#endregion

		#region TextWeight

		public virtual FontWeight TextWeight => FontWeights.Normal;

		#endregion

		#endregion

		#region Private methods

		/// <summary>
		/// Refreshes brush properties
		/// </summary>
		private void RefreshBrushes()
		{
			// Every derived brush and the weight are announced, because subclasses may override
			// them from any state flag.
			RaisePropertyChanged(nameof(Brush));
			RaisePropertyChanged(nameof(TextBrush));
			RaisePropertyChanged(nameof(StatusBrush));

			RaisePropertyChanged(nameof(TextWeight));

			RaisePropertyChanged(nameof(TextWeight));
		}

		#endregion
	}
}
