/*
 * Presents one editor page as a tab that shows a ready-made visual element and, when an inner page
 * view model is given, mirrors that model's validity, validation text and busy flag into the tab's
 * own properties. The constructor subscribes to the inner model's four change events, then copies
 * the current values once. Any content change also sets IsTouched. Init on the inner model is
 * called from OnTouched, not from the constructor.
 */
using System.Windows;

namespace Scout.Plugins.Notifications.Client.Studio.Module.Editor
{
    public sealed class NotificationEditorPageViewModel : NotificationEditorTabViewModel
    {
        private readonly FrameworkElement _content;
        private readonly INotificationEditorPageViewModel _viewModel;

        public FrameworkElement Content => _content;

        /// <summary>
        /// Reads true when there is no inner view model, so a page without one never reports
        /// untouched content.
        /// </summary>
        public bool IsContentTouched => _viewModel?.IsContentTouched ?? true;

        public NotificationEditorPageViewModel(string title, FrameworkElement content, INotificationEditorPageViewModel viewModel)
            : base(title)
        {
            _content = content;
            // Each handler below copies IsValid and ValidationText as a pair, because any of the
            // three events may mean that either value changed.
            if (viewModel != null)
            {
                // A content change also marks the tab as touched, in addition to refreshing its
                // validity.
                viewModel.Changed += (s, e) =>
                                     {
                                         IsTouched = true;

                                         IsValid = viewModel.IsValid;
                                         ValidationText = viewModel.ValidationText;
                                     };

                viewModel.IsValidChanged += (s, e) =>
                                            {
                                                IsValid = viewModel.IsValid;
                                                ValidationText = viewModel.ValidationText;
                                            };

                viewModel.ValidationTextChanged += (s, e) =>
                                                   {
                                                       IsValid = viewModel.IsValid;
                                                       ValidationText = viewModel.ValidationText;
                                                   };

                viewModel.IsBusyChanged += (s, e) =>
                                           {
                                               IsBusy = viewModel.IsBusy;
                                           };

                // These values are copied once after subscribing, so the tab matches the inner
                // model before that model raises its first event.
                IsValid = viewModel.IsValid;
                IsBusy = viewModel.IsBusy;
                ValidationText = viewModel.ValidationText;
            }
            else
            {
                // A page without an inner model has nothing to validate, so it is treated as
                // valid. It is never busy and has no validation text.
                IsValid = true;
            }

            _viewModel = viewModel;
            IsVisible = true;
            IsEnabled = true;
        }

        /// <summary>
        /// Initialization of the inner model waits until the base class calls this hook. Nothing
        /// happens when no inner model was given.
        /// </summary>
        protected override void OnTouched()
        {
            _viewModel?.Init();
        }
    }
}
