/*
 * Holds the SMS body for editing as display text and the caret position the view reports. Stored
 * templates are turned into display text with NotificationTagProcessor and the tag context when
 * loaded. They are turned back into raw text when GetMessageTemplate builds the result. InsertTag
 * uses the caret position to place a tag and then moves the caret past it.
 */
using System;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Commands;
using Scout.Plugins.Core.Notifications.Channels;
using Scout.Plugins.Core.Notifications.Core.Channels.Sms;
using Scout.Plugins.Core.Notifications.Tags;
using Scout.Plugins.Notifications.Client.Messages;

namespace Scout.Plugins.Notifications.Client.Studio.Core.Channels.Sms
{
    public sealed class CoreNotificationSmsMessageContentViewModel : ViewModelBase, INotificationMessageViewModel
    {
        #region Properties

        /// <summary>
        /// Tag context used for every conversion between raw and display text. The same context
        /// must be used when loading and when saving.
        /// </summary>
        private readonly NotificationTagContext _tagContext;
        private int _textPositionIndex;
        private string _text;
        /// <summary>
        /// Raises PropertyChanged even when the value is unchanged. The view compares the value
        /// with its own caret before acting on it.
        /// </summary>
        public int TextPositionIndex
        {
            get { return _textPositionIndex; }
            set
            {
                _textPositionIndex = value;

                RaisePropertyChanged(nameof(TextPositionIndex));
            }
        }

        public string Text
        {
            get
            {
                return _text;
            }
            set
            {
                _text = value;

                RaisePropertyChanged(nameof(Text));
            }
        }

        /// <summary>
        /// The SMS message has only one editable field, so a tag can always be inserted.
        /// </summary>
        public bool CanInsertTag => true;
        #endregion

        #region Constructors

        public CoreNotificationSmsMessageContentViewModel(NotificationTagContext tagContext)
        {
            _tagContext = tagContext;
        }

        #endregion

        /// <summary>
        /// A null template is treated as an empty one, so Text becomes the display form of an empty
        /// string.
        /// </summary>
        public void ApplyContent(SmsNotificationMessageTemplate messageTemplate)
        {
            if (messageTemplate == null)
                messageTemplate = new SmsNotificationMessageTemplate(string.Empty);

            Text = NotificationTagProcessor.GetDisplayText(messageTemplate.Text, _tagContext);
        }

        public INotificationChannelMessageTemplate GetMessageTemplate()
        {
            return new SmsNotificationMessageTemplate(NotificationTagProcessor.GetRawText(Text, _tagContext));
        }

        public void ApplyDefaultContent(NotificationMessageDefaultContent defaultContent)
        {
            // Only the default short text is used as the SMS body. Null defaults produce empty text.
            var template = new SmsNotificationMessageTemplate(defaultContent != null ? defaultContent.ShortText : string.Empty);

            ApplyContent(template);
        }
        
        /// <summary>
        /// The caret shifts by the change in text length. For example, text of length 3 with the
        /// caret at 3 that grows to length 9 puts the caret at 3 + 6 = 9, just after the inserted
        /// tag. Null text counts as length 0, and a null result becomes an empty string.
        /// </summary>
        public void InsertTag(NotificationTagPropertyIdentity tagProperty)
        {
            var currentText = Text;
            var currentPositionIndex = TextPositionIndex;
            var currentLength = currentText?.Length ?? 0;
            var resultText = NotificationTagProcessor.InsertTagToDisplayText(currentText, _tagContext, currentPositionIndex, tagProperty) ?? string.Empty;
            currentPositionIndex += resultText.Length - currentLength;

            // Apply after computations to prevent accidental use of currently entered text.
            Text = resultText;

            // Apply after computations to prevent accidental cursor movement by unexpected templates.
            TextPositionIndex = currentPositionIndex;
        }

        #region INotificationMessageViewModel
        /// <summary>
        /// The explicit interface members forward to the matching ViewModelBase members.
        /// </summary>
        string INotificationMessageViewModel.ValidationText => this.ValidationText;
        event EventHandler INotificationMessageViewModel.IsBusyChanged
        {
            add { this.IsBusyChanged += value; }
            remove { this.IsBusyChanged -= value; }
        }
        event EventHandler INotificationMessageViewModel.IsValidChanged
        {
            add { this.IsValidChanged += value; }
            remove { this.IsValidChanged -= value; }
        }
        event EventHandler INotificationMessageViewModel.ValidationTextChanged
        {
            add { this.ValidationTextChanged += value; }
            remove { this.ValidationTextChanged -= value; }
        }
        event EventHandler INotificationMessageViewModel.Changed
        {
            add { this.Changed += value; }
            remove { this.Changed -= value; }
        }
        #endregion
    }
}
