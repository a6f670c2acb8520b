/*
 * Hosts the condition pages of one trigger type. The constructor only stores the type and initial
 * condition. Init asks the trigger editor for that type to create a trigger view, wraps each of
 * its pages in a sub-tab view model and selects the first. Validate folds the sub-tabs into this
 * page's IsValid, IsBusy and ValidationText. The explicit interface members expose these to the
 * notification editor, which reads the edited condition through GetTriggerCondition.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Scout.Plugins.Core.Notifications.Triggers;
using Scout.Plugins.Notifications.Client.Triggers;
using Scout.Plugins.Core.Notifications.Api.v0.Triggers;

#endregion

namespace Scout.Plugins.Notifications.Client.Studio.Module.Editor.Trigger
{
	public sealed class NotificationEditorTriggerPageViewModel : Scout.Infrastructure.Client.ViewModelBase, INotificationEditorPageViewModel
	{
		#region Fields

		private ObservableCollection<NotificationEditorTriggerConditionPageViewModel> _pages;
		private NotificationEditorTriggerConditionPageViewModel _selectedPage;
		private INotificationTriggerView _triggerView;
		private readonly Guid _triggerTypeId;
		/// <summary>
		/// Passed to the trigger view, and also used by Init to tell an existing condition from a
		/// new one.
		/// </summary>
		private readonly INotificationTriggerCondition _initialCondition;

		#endregion

		#region Public properties

		/// <summary>
		/// Gets the collection of pages in the editor
		/// </summary>
		public ObservableCollection<NotificationEditorTriggerConditionPageViewModel> Pages
		{
			get
			{
				return _pages;
			}
		}

		/// <summary>
		/// Gets and sets the selected page
		/// </summary>
		public NotificationEditorTriggerConditionPageViewModel SelectedPage
		{
			get
			{
				return _selectedPage;
			}
			set
			{
				_selectedPage = value;
				RaisePropertyChanged(nameof(SelectedPage));
				Validate();
			}
		}

		/// <summary>
		/// True when every non-null sub-tab has been touched; an empty page list also yields true.
		/// </summary>
		public bool IsContentTouched
		{
			get
			{
				foreach ( NotificationEditorTriggerConditionPageViewModel triggerPage in Pages )
				{
					if ( triggerPage == null ) continue;
					if ( !triggerPage.IsTouched ) return false;
				}

				return true;
			}
		}

		#endregion

		#region Public methods

		public NotificationEditorTriggerPageViewModel( Guid triggerTypeId, INotificationTriggerCondition triggerCondition )
		{
			_triggerTypeId = triggerTypeId;
			_initialCondition = triggerCondition;
			_pages = new ObservableCollection<NotificationEditorTriggerConditionPageViewModel>();
		}

		public void Init()
		{
			// The editor lookup or view creation may yield null. In that case Init returns early,
			// Pages stays empty and GetTriggerCondition returns null.
			INotificationTriggerView triggerView = NotificationTriggerEditController.Instance.GetEditor( _triggerTypeId )?.CreateTriggerView( _triggerTypeId, _initialCondition );

			if ( triggerView?.Pages == null )
			{
				return;
			}

			_triggerView = triggerView;
			List<NotificationEditorTriggerConditionPageViewModel> pages = new List<NotificationEditorTriggerConditionPageViewModel>( triggerView.Pages.Count );

			foreach ( NotificationTriggerViewPage viewModel in triggerView.Pages )
			{
				if ( viewModel == null ) continue;

				NotificationEditorTriggerConditionPageViewModel page = new NotificationEditorTriggerConditionPageViewModel( viewModel.Title, viewModel );

				page.IsValidChanged += ( s, e ) =>
				{
					Validate();
				};
				page.ValidationTextChanged += ( s, e ) =>
				{
					Validate();
				};
				page.IsBusyChanged += ( s, e ) =>
				{
					Validate();
				};
				// Content changes mark this page changed rather than revalidating it.
				page.Changed += ( s, e ) =>
				{
					IsChanged = true;
				};

				pages.Add( page );

				// With an existing condition every sub-tab counts as touched at once; for a new
				// trigger each must be touched separately.
				if ( _initialCondition != null )
				{
					page.IsTouched = true;
				}
			}

			// A new collection replaces the old one, so the property change is raised explicitly
			// for bindings.
			_pages = new ObservableCollection<NotificationEditorTriggerConditionPageViewModel>( pages );
			RaisePropertyChanged( nameof( Pages ) );

			if ( pages.Count == 0 ) return;

			NotificationEditorTriggerConditionPageViewModel firstPage = pages[ 0 ];
			// The SelectedPage setter runs Validate, which computes this page's state; with no
			// pages Init returns before reaching it.
			SelectedPage = firstPage;
			if ( firstPage != null )
			{
				firstPage.IsSelected = true;
			}
		}

		/// <summary>
		/// Delegates to the trigger view, so this is null until Init has built one.
		/// </summary>
		public INotificationTriggerCondition GetTriggerCondition()
		{
			return _triggerView?.GetTriggerCondition();
		}

		#endregion

		#region Private methods

		/// <summary>
		/// Validates the state of the editor, updates ValidationText
		/// </summary>
		private void Validate()
		{
			bool isValid = true;

			// Any invalid sub-tab makes the page invalid. Unlike the notification editor, this
			// check skips no hidden, disabled or untouched sub-tabs.
			foreach ( NotificationEditorTriggerConditionPageViewModel page in _pages )
			{
				if ( page == null ) continue;

				if ( !page.IsValid )
				{
					isValid = false;
					break;
				}
			}

			IsValid = isValid;

			NotificationEditorTriggerConditionPageViewModel selectedPage = SelectedPage;

			// Takes the message only from the selected sub-tab, and only while it is invalid.
			if ( selectedPage != null && !selectedPage.IsValid )
			{
				ValidationText = selectedPage.ValidationText;
			}
			else
			{
				ValidationText = string.Empty;
			}

			bool isBusy = false;

			foreach ( NotificationEditorTriggerConditionPageViewModel page in Pages )
			{
				if ( page == null ) continue;
				if ( page.IsBusy )
				{
					isBusy = true;
					break;
				}
			}

			IsBusy = isBusy;
		}

		#endregion

		#region INotificationEditorPageViewModel implementation

		/// <summary>
		/// These members forward to this class's inherited ValidationText and events, so the
		/// notification editor's subscriptions attach to them directly.
		/// </summary>
		string INotificationEditorPageViewModel.ValidationText
		{
			get
			{
				return ValidationText;
			}
		}

		event EventHandler INotificationEditorPageViewModel.IsValidChanged
		{
			add
			{
				IsValidChanged += value;
			}
			remove
			{
				IsValidChanged -= value;
			}
		}

		event EventHandler INotificationEditorPageViewModel.ValidationTextChanged
		{
			add
			{
				ValidationTextChanged += value;
			}
			remove
			{
				ValidationTextChanged -= value;
			}
		}

		event EventHandler INotificationEditorPageViewModel.IsBusyChanged
		{
			add
			{
				IsBusyChanged += value;
			}
			remove
			{
				IsBusyChanged -= value;
			}
		}

		event EventHandler INotificationEditorPageViewModel.Changed
		{
			add
			{
				Changed += value;
			}
			remove
			{
				Changed -= value;
			}
		}

		#endregion
	}
}
