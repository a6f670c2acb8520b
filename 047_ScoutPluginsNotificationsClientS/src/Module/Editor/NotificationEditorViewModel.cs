/*
 * Backs the notification editor dialog. It builds a trigger page and a scenario page and keeps the
 * editor's IsValid, IsBusy and ValidationText in step with those pages and with Name. It hands the
 * finished notification to a callback. One constructor starts a new notification from a name and
 * trigger type; the other loads an existing notification and marks every page touched. Init runs
 * after construction and selects the first page. Apply packs Name, IsEnabled, the trigger
 * condition and the scenario into a NotificationDto, while Cancel passes null to the callback.
 */
#region Using Directives

using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media;

using Scout.Infrastructure.Client.Commands;

using Scout.Plugins.Core.Notifications.Api.v0.Notifications;
using Scout.Plugins.Core.Notifications.Api.v0.Scenarios;
using Scout.Plugins.Core.Notifications.Api.v0.Triggers;
using Scout.Plugins.Core.Notifications.Triggers;

using Scout.Plugins.Notifications.Client.Studio.Module.Editor.Scenario;
using Scout.Plugins.Notifications.Client.Studio.Module.Editor.Trigger;
using Scout.Plugins.Notifications.Client.Studio.Properties;

#endregion

namespace Scout.Plugins.Notifications.Client.Studio.Module.Editor
{
	/// <summary>
	/// ViewModel for notification editor dialog.
	/// </summary>
	public class NotificationEditorViewModel : Scout.Infrastructure.Client.ViewModelBase
	{
		#region Fields

		private ObservableCollection<NotificationEditorPageViewModel> _pages;
		private NotificationEditorPageViewModel _selectedPage;
		private string _name;
		private bool _isEnabled;
		private string _validationText;

		private readonly int _notificationId;
		/// <summary>
		/// Trigger type copied unchanged into the DTO on Apply; nothing in the dialog edits it.
		/// </summary>
		private Guid _triggerTypeId;

		/// <summary>
		/// Cleared after Apply or Cancel, so the callback is invoked at most once.
		/// </summary>
		private Action<NotificationDto> _callback;

		/// <summary>
		/// The page view models are kept beside the wrappers in Pages so Apply can read the
		/// condition and scenario directly.
		/// </summary>
		private NotificationEditorTriggerPageViewModel _triggerPage;
		private NotificationEditorScenarioPageViewModel _scenarioPage;

		#endregion

		#region Public properties

		/// <summary>
		/// Gets the panel brush
		/// </summary>
		public Brush PanelBrush
		{
			get
			{
				return NotificationModuleColors.PanelBrush;
			}
		}

		/// <summary>
		/// Gets the invalid text brush
		/// </summary>
		public Brush InvalidTextBrush
		{
			get
			{
				return NotificationModuleColors.InvalidTextBrush;
			}
		}

		/// <summary>
		/// Gets the collection of pages in the editor
		/// </summary>
		public ObservableCollection<NotificationEditorPageViewModel> Pages
		{
			get
			{
				return _pages;
			}
		}

		/// <summary>
		/// Gets and sets the selected page
		/// </summary>
		public NotificationEditorPageViewModel SelectedPage
		{
			get
			{
				return _selectedPage;
			}
			// Revalidates because ValidationText shows the selected page's message; there is no
			// equality check, so setting the same page still refreshes.
			set
			{
				_selectedPage = value;
				RaisePropertyChanged(nameof(SelectedPage));
				Validate();
			}
		}

		#region Name

		/// <summary>
		/// Gets and sets the notification's name
		/// </summary>
		public string Name
		{
			get
			{
				return _name;
			}
			// Every change revalidates, because an empty name alone makes the editor invalid.
			set
			{
				_name = value;
				RaisePropertyChanged(nameof(Name));
				Validate();
			}
		}

		#endregion

		#region IsEnabled

		/// <summary>
		/// Gets and sets the notification's enabled status
		/// </summary>
		public bool IsEnabled
		{
			get
			{
				return _isEnabled;
			}
			// Revalidates even though Validate does not read this flag; the call still refreshes
			// the commands.
			set
			{
				_isEnabled = value;
				RaisePropertyChanged(nameof(IsEnabled));
				Validate();
			}
		}

		#endregion

		#region Validation

		/// <summary>
		/// Gets and sets the validation text of the selected page
		/// </summary>
		public string ValidationText
		{
			get
			{
				return _validationText;
			}
			set
			{
				_validationText = value;
				RaisePropertyChanged(nameof(ValidationText));
			}
		}

		#endregion

		/// <summary>
		/// Gets the main trigger name
		/// </summary>
		public string TriggerTypeName { get; private set; }

		/// <summary>
		/// IMPLEMENTATION OF DelegateCommand - APPLY COMMAND
		/// </summary>
		public DelegateCommand ApplyCommand { get; private set; }

		/// <summary>
		/// IMPLEMENTATION OF DelegateCommand - CANCEL COMMAND
		/// </summary>
		public DelegateCommand CancelCommand { get; private set; }

		#endregion

		#region Public methods

		/// <summary>
		/// Constructor
		/// </summary>
		public NotificationEditorViewModel( string name, Guid triggerType, Action<NotificationDto> callback )
		{
			// A new notification keeps id 0, and the constructor does not mark its pages touched.
			// Each visible, enabled page must report IsTouched before Apply becomes available.
			_callback = callback;
			_triggerTypeId = triggerType;

			_pages = new ObservableCollection<NotificationEditorPageViewModel>();
			PreInit( triggerType, null, null, callback );

			_name = name;
			_isEnabled = true;
			_notificationId = 0;
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public NotificationEditorViewModel( NotificationDto notification, Action<NotificationDto> callback )
		{
			// Only the notification and its trigger are required; a null scenario or condition is
			// passed to the pages as is.
			if ( notification?.Trigger == null ) throw new ArgumentNullException(nameof(notification));

			Guid triggerType = notification.Trigger.TriggerType;
			INotificationTriggerCondition triggerCondition = notification.Trigger.Condition;
			NotificationScenarioDto scenario = notification.Scenario;

			_pages = new ObservableCollection<NotificationEditorPageViewModel>();
			PreInit( triggerType, triggerCondition, scenario, callback );

			_name = notification.Name;
			_isEnabled = notification.IsEnabled;
			_notificationId = notification.NotificationId;

			// All pages are touched
			foreach ( NotificationEditorPageViewModel tabPage in _pages )
			{
				// Marking each page touched lets an existing notification be applied without
				// visiting every page first.
				if ( tabPage == null ) continue;
				tabPage.IsTouched = true;
			}
		}

		/// <summary>
		/// Builds the two pages in a fixed order, trigger then scenario, so Init selects the
		/// trigger page first. Each page pairs a view with its view model.
		/// </summary>
		private void PreInit( Guid triggerType, INotificationTriggerCondition triggerCondition, NotificationScenarioDto scenario, Action<NotificationDto> callback )
		{
			_callback = callback;
			_triggerTypeId = triggerType;

			// Both the controller instance and the descriptor may be null, which leaves
			// TriggerTypeName null.
			NotificationTriggerDescriptor triggerDescriptor = NotificationTriggerDescriptionController.Instance?.GetDescriptor( triggerType );
			TriggerTypeName = triggerDescriptor?.Title;

			// CanApply gates Apply, and Validate makes the command re-query it through
			// RaiseCanExecuteChanged.
			ApplyCommand = new DelegateCommand( Apply, CanApply );
			CancelCommand = new DelegateCommand( Cancel );

			NotificationEditorTriggerPageViewModel triggerViewModel = new NotificationEditorTriggerPageViewModel( triggerType, triggerCondition );

			NotificationEditorTriggerPageView triggerView = new NotificationEditorTriggerPageView { ViewModel = triggerViewModel };

			NotificationEditorPageViewModel triggerPage = new NotificationEditorPageViewModel( Resources.NotificationEditor_TriggerPage_Title, triggerView, triggerViewModel );

			_triggerPage = triggerViewModel;

			NotificationEditorScenarioPageViewModel scenarioViewModel = new NotificationEditorScenarioPageViewModel( triggerType, scenario );

			NotificationEditorScenarioPageView scenarioView = new NotificationEditorScenarioPageView { ViewModel = scenarioViewModel };

			NotificationEditorPageViewModel scenarioPage = new NotificationEditorPageViewModel( Resources.NotificationEditor_MessagesPage_Title, scenarioView, scenarioViewModel );

			_scenarioPage = scenarioViewModel;

			foreach ( NotificationEditorPageViewModel tabPage in new[] { triggerPage, scenarioPage } )
			{
				// Any change in a page's validity, message, content or busy state recomputes the
				// editor's state.
				tabPage.IsValidChanged += ( s, e ) =>
				{
					Validate();
				};
				tabPage.ValidationTextChanged += ( s, e ) =>
				{
					Validate();
				};
				tabPage.Changed += ( s, e ) =>
				{
					Validate();
				};
				tabPage.IsBusyChanged += ( s, e ) =>
				{
					Validate();
				};
			}

			_pages = new ObservableCollection<NotificationEditorPageViewModel>( new[] { triggerPage, scenarioPage } );
		}

		/// <summary>
		/// Selects the first page, which runs Validate through the SelectedPage setter. It then
		/// sets that page's IsSelected and validates again so the result reflects the selection.
		/// </summary>
		public void Init()
		{
			ObservableCollection< NotificationEditorPageViewModel> pages = _pages;
			if ( pages.Count == 0 ) return;

			NotificationEditorPageViewModel firstPage = pages[ 0 ];
			SelectedPage = firstPage;
			if ( firstPage != null )
			{
				firstPage.IsSelected = true;
			}

			Validate();
		}

		public bool CanApply()
		{
			return IsValid;
		}

		private void Apply()
		{
			Action<NotificationDto> callback = _callback;
			if ( callback != null )
			{
				// The null-conditional page access means a missing page gives a null condition or
				// scenario in the DTO.
				NotificationTriggerDto trigDto = new NotificationTriggerDto( _triggerTypeId, _triggerPage?.GetTriggerCondition() );
				NotificationScenarioDto scenarioDto = _scenarioPage?.GetScenario();

				NotificationDto dto = new NotificationDto( _notificationId, Name, IsEnabled, trigDto, scenarioDto );

				callback( dto );
			}
			_callback = null;
		}

		public void Cancel()
		{
			// Passes null instead of a notification, then clears the callback as Apply does.
			_callback?.Invoke( null );
			_callback = null;
		}

		#endregion

		#region Private methods

		/// <summary>
		/// Validates the state of the editor, updates ValidationText
		/// </summary>
		private void Validate()
		{
			bool isValid = true;

			// An empty Name fails validation before any page is checked.
			if ( string.IsNullOrEmpty( Name ) )
			{
				isValid = false;
			}
			else
			{
				foreach ( NotificationEditorPageViewModel page in Pages )
				{
					// Hidden or disabled pages are skipped; any other page fails if it is
					// untouched or invalid. Example: a new notification with a name still stays
					// invalid while its scenario page was never touched.
					if ( !page.IsVisible || !page.IsEnabled ) continue;

					if ( !page.IsTouched || !page.IsValid )
					{
						isValid = false;
						break;
					}
				}
			}

			IsValid = isValid;
			NotificationEditorPageViewModel selectedPage = SelectedPage;
			// Only the selected page's message is shown, and only while that page is invalid;
			// problems on other pages leave the text empty.
			ValidationText = selectedPage != null && !selectedPage.IsValid ? selectedPage.ValidationText : string.Empty;

			bool isBusy = false;

			// The editor counts as busy while any page is busy.
			foreach ( NotificationEditorPageViewModel page in Pages )
			{
				if ( page.IsBusy )
				{
					isBusy = true;
					break;
				}
			}

			IsBusy = isBusy;

			// Lets bound buttons re-query CanApply after IsValid changes.
			ApplyCommand?.RaiseCanExecuteChanged();
			CancelCommand?.RaiseCanExecuteChanged();
		}

		#endregion

		#region Item []

		/// <summary>
		/// Gives per-field error text for binding. Only Name is checked, and it returns the
		/// empty-field message when Name is empty; every other column gets an empty string.
		/// </summary>
		public override string this[ string columnName ]
		{
			get
			{
				if ( columnName == nameof( Name ) && string.IsNullOrEmpty( Name ) )
				{
					return Infrastructure.Client.Properties.Resources.Validation_EmptyFieldError;
				}

				return string.Empty;
			}
		}

		#endregion
	}
}
