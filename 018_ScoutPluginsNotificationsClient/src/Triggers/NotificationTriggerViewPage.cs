/*
 * Wraps a trigger editor page's view and optional view model. It mirrors the view model's busy
 * state, validity and validation text into its own properties and invokes a change callback
 * whenever one of them changes. The constructor subscribes to the view model's events and copies
 * its current state; Init must be called separately to initialise the view model. Without a view
 * model, the page counts as valid and not busy, and its validation text stays null.
 */
using System;
using System.Windows;

namespace Scout.Plugins.Notifications.Client.Triggers
{
    public class NotificationTriggerViewPage
    {
        private readonly INotificationTriggerViewPage _viewModel;

        private bool _isEnabled;
        public EventHandler IsEnabledChanged;
        private bool _isVisible;
        public EventHandler IsVisibleChanged;
        private bool _isBusy;
        public EventHandler IsBusyChanged;
        private bool _isValid;
        public EventHandler IsValidChanged;
        private string _validationText;
        public EventHandler ValidationTextChanged;
        private string _title;
        public EventHandler TitleChanged;
        private FrameworkElement _content;
        public EventHandler ContentChanged;

        /// <summary>
        /// The change callbacks are still null while the constructor runs, so the initial
        /// assignments below raise nothing. Subscribers see only later changes.
        /// </summary>
        public NotificationTriggerViewPage(string title, FrameworkElement view, INotificationTriggerViewPage viewModel)
        {
            Title = title;
            Content = view;
            _viewModel = viewModel;
            if (viewModel != null)
            {
                // Each handler re-reads both IsValid and ValidationText, whatever event fired.
                // Because IsValid is set first, IsValidChanged subscribers can still see the
                // previous text.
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
                // A busy change also refreshes validity and text, because all three are copied
                // together here.
                viewModel.IsBusyChanged += (s, e) =>
                {
                    IsBusy = viewModel.IsBusy;
                    IsValid = viewModel.IsValid;
                    ValidationText = viewModel.ValidationText;
                };
                viewModel.Changed += (s, e) =>
                {
                    IsValid = viewModel.IsValid;
                    ValidationText = viewModel.ValidationText;
                };
                IsBusy = viewModel.IsBusy;
                IsValid = viewModel.IsValid;
                ValidationText = viewModel.ValidationText;
            }
            else
                IsValid = true;
            // Enabled and visible start as true in both branches. Nothing in this class ties them
            // to the view model afterwards.
            IsEnabled = true;
            IsVisible = true;
        }

        public bool IsEnabled
        {
            get => _isEnabled;
            set
            {
                // Equal values return early, so the repeated copies from the view model handlers
                // raise no duplicate callbacks.
                if (_isEnabled == value)
                    return;
                _isEnabled = value;
                IsEnabledChanged?.Invoke(this, EventArgs.Empty);
            }
        }
        public bool IsVisible
        {
            get => _isVisible;
            set
            {
                if (_isVisible == value)
                    return;
                _isVisible = value;
                IsVisibleChanged?.Invoke(this, EventArgs.Empty);
            }
        }
        public bool IsBusy
        {
            get => _isBusy;
            set
            {
                if (_isBusy == value)
                    return;
                _isBusy = value;
                IsBusyChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public bool IsValid
        {
            get => _isValid;
            set
            {
                if (_isValid == value)
                    return;
                _isValid = value;
                IsValidChanged?.Invoke(this, EventArgs.Empty);
            }
        }
        public string ValidationText
        {
            get => _validationText;
            set
            {
                // String == compares by value, so assigning identical text again raises nothing.
                if (_validationText == value)
                    return;
                _validationText = value;
                ValidationTextChanged?.Invoke(this, EventArgs.Empty);
            }
        }
        public string Title
        {
            get => _title;
            set
            {
                // Unlike the flags above, Title and Content invoke their callback even when the
                // new value equals the old one.
                _title = value;
                TitleChanged?.Invoke(this, EventArgs.Empty);
            }
        }
        public FrameworkElement Content
        {
            get => _content;
            set
            {
                _content = value;
                ContentChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public void Init()
        {
            // Does nothing when the page was built without a view model.
            _viewModel?.Init();
        }
    }
}
