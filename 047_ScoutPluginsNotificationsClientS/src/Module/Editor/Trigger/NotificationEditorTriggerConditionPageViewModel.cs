/*
 * Wraps one NotificationTriggerViewPage as a sub-tab of the trigger page and mirrors its busy,
 * enabled, visible, title, content, validity and message into the tab's own properties. Each
 * handler copies the changed value and then refreshes IsValid and ValidationText. That way the
 * parent trigger page, which listens to this tab, sees current validity after any change.
 */
#region Using Directives

using System.Windows;

using Scout.Plugins.Notifications.Client.Triggers;

#endregion

namespace Scout.Plugins.Notifications.Client.Studio.Module.Editor.Trigger
{
	public sealed class NotificationEditorTriggerConditionPageViewModel : NotificationEditorSubTabViewModel
	{
		#region Fields

		private FrameworkElement _content;
		private readonly NotificationTriggerViewPage _viewModel;

		#endregion

		#region Public properties

		public FrameworkElement Content
		{
			get
			{
				return _content;
			}
			set
			{
				_content = value;
				RaisePropertyChanged(nameof(Content));
			}
		}

		#endregion

		#region Public methods

		public NotificationEditorTriggerConditionPageViewModel( string title, NotificationTriggerViewPage viewModel )
			: base( title )
		{
			_viewModel = viewModel;

			if ( viewModel != null )
			{
				viewModel.IsBusyChanged += ( s, e ) =>
				{
					IsBusy = viewModel.IsBusy;
					IsValid = viewModel.IsValid;

					ValidationText = viewModel.ValidationText;
				};

				viewModel.IsEnabledChanged += ( s, e ) =>
				{
					IsEnabled = viewModel.IsEnabled;
					IsValid = viewModel.IsValid;

					ValidationText = viewModel.ValidationText;
				};

				viewModel.IsVisibleChanged += ( s, e ) =>
				{
					IsVisible = viewModel.IsVisible;
					IsValid = viewModel.IsValid;

					ValidationText = viewModel.ValidationText;
				};

				viewModel.IsValidChanged += ( s, e ) =>
				{
					IsValid = viewModel.IsValid;

					ValidationText = viewModel.ValidationText;
				};

				viewModel.ValidationTextChanged += ( s, e ) =>
				{
					IsValid = viewModel.IsValid;

					ValidationText = viewModel.ValidationText;
				};

				viewModel.TitleChanged += ( s, e ) =>
				{
					Title = viewModel.Title;
					IsValid = viewModel.IsValid;

					ValidationText = viewModel.ValidationText;
				};

				viewModel.ContentChanged += ( s, e ) =>
				{
					Content = viewModel.Content;
					IsValid = viewModel.IsValid;

					ValidationText = viewModel.ValidationText;
				};

				// Copies the wrapped page's current state once, since the handlers only cover
				// later changes. Title here replaces the title passed to the base constructor.
				IsBusy = viewModel.IsBusy;
				IsValid = viewModel.IsValid;
				IsEnabled = viewModel.IsEnabled;
				IsVisible = viewModel.IsVisible;
				Title = viewModel.Title;
				Content = viewModel.Content;
				ValidationText = viewModel.ValidationText;
			}
			else
			{
				// Without a wrapped page the tab stays visible, enabled and valid and has no
				// content.
				IsVisible = true;
				IsEnabled = true;
				IsValid = true;
			}
		}

		/// <summary>
		/// Runs the wrapped page's Init from the touch hook, so that page is set up only once this
		/// tab is touched.
		/// </summary>
		protected override void OnTouched()
		{
			_viewModel?.Init();
		}

		#endregion
	}
}
