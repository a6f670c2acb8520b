/*
 * Holds the Telegram message being edited as display text, converting to and from the raw template
 * form through NotificationTagProcessor and the tag context given at construction. ApplyContent or
 * ApplyDefaultContent loads a template. The view reports which field has focus and where its caret
 * is, InsertTag splices a tag in at that caret, and GetMessageTemplate turns the edited text back
 * into a raw template. Validity depends only on the subject being non-empty.
 */
#region

using System;
using Scout.Infrastructure.Client;
using Scout.Plugins.Core.Notifications.Channels;
using Scout.Plugins.Core.Notifications.Core.Channels.Telegram;
using Scout.Plugins.Core.Notifications.Tags;
using Scout.Plugins.Notifications.Client.Messages;
using Scout.Plugins.Notifications.Client.Studio.Properties;

#endregion

namespace Scout.Plugins.Notifications.Client.Studio.Core.Channels.Telegram
{
    public sealed class CoreNotificationTelegramMessageContentViewModel : ViewModelBase, Plugins.Notifications.Client.Messages.INotificationMessageViewModel
    {
        private string _subject;
        private string _text;
        private int _subjectPositionIndex;
        private int _textPositionIndex;
        private bool _isSubjectSelected;
        private bool _isTextSelected;

        /// <summary>
        /// Used for every conversion between raw and display text, in both directions.
        /// </summary>
        private readonly NotificationTagContext _tagContext;

        public string Subject
        {
            get { return _subject; }
            set
            {
                _subject = value;
                RaisePropertyChanged("Subject");
                Validate();
            }
        }

        public string Text
        {
            get { return _text; }
            set
            {
                _text = value;
                RaisePropertyChanged("Text");
                Validate();
            }
        }

        public bool CanInsertTag
        {
            // True while either field is focused. The two focus flags raise CanInsertTag
            // themselves, since it has no setter.
            get { return IsSubjectSelected || IsTextSelected; }
        }

        public int SubjectPositionIndex
        {
            get { return _subjectPositionIndex; }
            set
            {
                _subjectPositionIndex = value;
                // Raised even when the value is unchanged; the view compares it with its own caret
                // before moving it.
                RaisePropertyChanged("SubjectPositionIndex");
            }
        }

        public int TextPositionIndex
        {
            get { return _textPositionIndex; }
            set
            {
                _textPositionIndex = value;
                RaisePropertyChanged("TextPositionIndex");
            }
        }

        public bool IsSubjectSelected
        {
            get { return _isSubjectSelected; }
            set
            {
                _isSubjectSelected = value;
                RaisePropertyChanged("IsSubjectSelected");
                RaisePropertyChanged("CanInsertTag");
            }
        }

        public bool IsTextSelected
        {
            get { return _isTextSelected; }
            set
            {
                _isTextSelected = value;
                RaisePropertyChanged("IsTextSelected");
                RaisePropertyChanged("CanInsertTag");
            }
        }

        public CoreNotificationTelegramMessageContentViewModel(NotificationTagContext tagContext)
        {
            _tagContext = tagContext;
        }

        private void Validate()
        {
            // Only the subject counts: an empty body is valid, while a null or empty subject is
            // not.
            IsValid = !string.IsNullOrEmpty(Subject);
        }

        public INotificationChannelMessageTemplate GetMessageTemplate()
        {
            // Converts the display form shown in the editor back to raw text for the stored
            // template.
            var subject = NotificationTagProcessor.GetRawText(Subject, _tagContext);
            var text = NotificationTagProcessor.GetRawText(Text, _tagContext);

            return new TelegramNotificationMessageTemplate(subject, text);
        }

        public void ApplyDefaultContent(NotificationMessageDefaultContent defaultContent)
        {
            // Without default content the current subject is kept; with it, the header replaces
            // it.
            var subject = (defaultContent != null) ? defaultContent.Header : Subject;
            var text = (defaultContent != null) ? defaultContent.LongText : string.Empty;
            // The short text is a fallback for an empty long text, so LongText "" with ShortText
            // "Alarm" gives "Alarm". With no default content the text starts empty, so this branch
            // restores the current Text.
            if (string.IsNullOrEmpty(text))
            {
                text = (defaultContent != null) ? defaultContent.ShortText : Text;
            }
            var template = new TelegramNotificationMessageTemplate(subject, text);

            // The built template goes through ApplyContent, so its strings are treated as raw text
            // and converted to display form.
            ApplyContent(template);
        }

        public void ApplyContent(TelegramNotificationMessageTemplate content)
        {
            // A null template, which the editor passes when the content is of another type, loads
            // as an empty subject and text.
            if (content == null)
            {
                content = new TelegramNotificationMessageTemplate(string.Empty, string.Empty);
            }

            Subject = NotificationTagProcessor.GetDisplayText(content.Title, _tagContext);
            Text = NotificationTagProcessor.GetDisplayText(content.Text, _tagContext);

            // After loading, the body is the active field with its caret at the end, so the next
            // inserted tag is appended to the text.
            IsSubjectSelected = false;
            IsTextSelected = true;
            TextPositionIndex = Text?.Length ?? 0;

            Validate();
        }

        public void InsertTag(NotificationTagPropertyIdentity tagProperty)
        {
            // Nothing happens without a focused field or with a null tag.
            if (!CanInsertTag || (tagProperty == null))
            {
                return;
            }

            if (IsSubjectSelected)
            {
                var currentSubjectBeforeTag = Subject;
                var subjectPositionIndex = SubjectPositionIndex;
                var subjectLengthBeforeTag = currentSubjectBeforeTag?.Length ?? 0;
                var subjectAfterTag = NotificationTagProcessor.InsertTagToDisplayText(currentSubjectBeforeTag, _tagContext, subjectPositionIndex, tagProperty) ?? string.Empty;
                // The caret moves past the inserted tag by the growth in length. For example,
                // subject "Hi " of length 3 with the caret at 3, growing to length 10, leaves the
                // caret at 3 + 7 = 10.
                subjectPositionIndex += (subjectAfterTag.Length - subjectLengthBeforeTag);
                // The text is assigned before the position, so the view moves the caret only after
                // the text change has been raised.
                Subject = subjectAfterTag;
                SubjectPositionIndex = subjectPositionIndex;
            }
            // This is not an else: if both flags are set, the tag goes into both fields.
            if (IsTextSelected)
            {
                var currentTextBeforeTag = Text;
                var textPositionIndex = TextPositionIndex;
                var textLengthBeforeTag = currentTextBeforeTag?.Length ?? 0;
                var textAfterTag = NotificationTagProcessor.InsertTagToDisplayText(currentTextBeforeTag, _tagContext, textPositionIndex, tagProperty) ?? string.Empty;
                textPositionIndex += (textAfterTag.Length - textLengthBeforeTag);
                Text = textAfterTag;
                TextPositionIndex = textPositionIndex;
            }
        }

        /// <summary>
        /// Per-property validation lookup, where only Subject has a rule. On the error path it also
        /// stores the message in ValidationText. The empty result leaves ValidationText as it was.
        /// </summary>
        public override string this[string columnName]
        {
            get
            {
                if (columnName == "Subject")
                {
                    if (string.IsNullOrEmpty(Subject))
                    {
                        return ValidationText = Infrastructure.Client.Properties.Resources.Validation_EmptyFieldError;
                    }
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// These explicit interface members forward to the ViewModelBase members of the same names.
        /// </summary>
        string INotificationMessageViewModel.ValidationText
        {
            get { return ValidationText; }
        }

        event EventHandler INotificationMessageViewModel.IsBusyChanged
        {
            add { IsBusyChanged += value; }
            remove { IsBusyChanged -= value; }
        }

        event EventHandler INotificationMessageViewModel.IsValidChanged
        {
            add { IsValidChanged += value; }
            remove { IsValidChanged -= value; }
        }

        event EventHandler INotificationMessageViewModel.ValidationTextChanged
        {
            add { ValidationTextChanged += value; }
            remove { ValidationTextChanged -= value; }
        }

        event EventHandler INotificationMessageViewModel.Changed
        {
            add { Changed += value; }
            remove { Changed -= value; }
        }
    }
}
