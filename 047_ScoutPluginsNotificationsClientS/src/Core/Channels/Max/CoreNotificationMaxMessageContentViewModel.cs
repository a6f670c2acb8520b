/*
 * Backs an editor for a message with a subject and a body, holding the text the user sees and
 * converting it to and from a MaxNotificationMessageTemplate through NotificationTagProcessor and
 * the tag context given at construction. ApplyDefaultContent and ApplyContent load content into
 * the fields, and GetMessageTemplate turns the fields back into a template. Every assignment to
 * Subject or Text re-runs validation, and validity depends only on Subject being non-empty.
 * InsertTag writes a tag into whichever field is selected, at the caret index the view keeps in
 * the position properties, then moves that caret by the growth of the text.
 */
using System;
using Scout.Infrastructure.Client.Properties;
using Scout.Plugins.Core.Notifications.Channels;
using Scout.Plugins.Core.Notifications.Core.Channels.Max;
using Scout.Plugins.Core.Notifications.Tags;
using Scout.Plugins.Notifications.Client.Messages;
using Scout.Infrastructure.Client;

namespace Scout.Plugins.Notifications.Client.Studio.Core.Channels.Max
{
    public sealed class CoreNotificationMaxMessageContentViewModel : ViewModelBase, INotificationMessageViewModel
    {
        string _subject;
        public string Subject
        {
            get { return _subject; }
            set
            {
                _subject = value;
                RaisePropertyChanged(nameof(Subject));
                Validate();
            }
        }

        string _text;
        public string Text
        {
            get { return _text; }
            set
            {
                _text = value;
                RaisePropertyChanged(nameof(Text));
                Validate();
            }
        }

        /// <summary>
        /// Has no backing field, so both selection setters raise its change notification
        /// themselves.
        /// </summary>
        public bool CanInsertTag
        {
            get { return IsSubjectSelected || IsTextSelected; }
        }

        /// <summary>
        /// Caret offset inside Subject that InsertTag uses as the insertion point; it is stored as
        /// given, without clamping to the text length.
        /// </summary>
        int _subjectPositionIndex;
        public int SubjectPositionIndex
        {
            get { return _subjectPositionIndex; }
            set
            {
                _subjectPositionIndex = value;
                RaisePropertyChanged(nameof(SubjectPositionIndex));
            }
        }
        int _textPositionIndex;
        public int TextPositionIndex
        {
            get { return _textPositionIndex; }
            set
            {
                _textPositionIndex = value;
                RaisePropertyChanged(nameof(TextPositionIndex));
            }
        }

        bool _isSubjectSelected;
        public bool IsSubjectSelected
        {
            get { return _isSubjectSelected; }
            set
            {
                _isSubjectSelected = value;
                RaisePropertyChanged(nameof(IsSubjectSelected));
                RaisePropertyChanged(nameof(CanInsertTag));
            }
        }
        bool _isTextSelected;
        public bool IsTextSelected
        {
            get { return _isTextSelected; }
            set
            {
                _isTextSelected = value;
                RaisePropertyChanged(nameof(IsTextSelected));
                RaisePropertyChanged(nameof(CanInsertTag));
            }
        }

        /// <summary>
        /// Used for every conversion in both directions, so display and raw forms stay consistent.
        /// </summary>
        readonly NotificationTagContext _tagContext;

        public CoreNotificationMaxMessageContentViewModel(NotificationTagContext tagContext)
        {
            _tagContext = tagContext;
        }

        void Validate()
        {
            // Only Subject is checked; an empty Text still counts as valid.
            IsValid = !string.IsNullOrEmpty(Subject);
        }

        public INotificationChannelMessageTemplate GetMessageTemplate()
        {
            var title = NotificationTagProcessor.GetRawText(Subject, _tagContext);
            var text = NotificationTagProcessor.GetRawText(Text, _tagContext);
            return new MaxNotificationMessageTemplate(title, text);
        }

        public void ApplyDefaultContent(NotificationMessageDefaultContent defaultContent)
        {
            // With a null defaultContent the current Subject and Text are reused; otherwise
            // LongText wins and ShortText is the fallback, e.g. LongText "" and ShortText "Hi"
            // give "Hi".
            var header = defaultContent != null ? defaultContent.Header : Subject;
            var text = defaultContent?.LongText ?? string.Empty;
            if (string.IsNullOrEmpty(text))
                text = defaultContent != null ? defaultContent.ShortText : Text;
            var template = new MaxNotificationMessageTemplate(header, text);
            ApplyContent(template);
        }

        public void ApplyContent(MaxNotificationMessageTemplate content)
        {
            // A null template becomes two empty strings, which clears both fields and leaves
            // Subject invalid.
            if (content == null)
                content = new MaxNotificationMessageTemplate(string.Empty, string.Empty);
            Subject = NotificationTagProcessor.GetDisplayText(content.Title, _tagContext);
            Text = NotificationTagProcessor.GetDisplayText(content.Text, _tagContext);
            // After loading, Text is the active field with the caret at its end, e.g. Text "Hello"
            // gives TextPositionIndex 5.
            IsSubjectSelected = false;
            IsTextSelected = true;
            TextPositionIndex = Text?.Length ?? 0;
            Validate();
        }

        public void InsertTag(NotificationTagPropertyIdentity tagProperty)
        {
            // Does nothing when neither field is selected or no tag is given.
            if (!CanInsertTag || tagProperty == null)
                return;

            // Both flags can be true at once, in which case the tag goes into both fields.
            if (IsSubjectSelected)
            {
                var source = Subject;
                var currentIndex = SubjectPositionIndex;
                var sourceLength = source?.Length ?? 0;
                var newText = NotificationTagProcessor.InsertTagToDisplayText(source, _tagContext, currentIndex, tagProperty) ?? string.Empty;
                // Shifts the caret by the change in length, e.g. source "ab" with caret 1 growing
                // to 7 characters moves the caret to 6, just past a tag inserted at the caret; a
                // null result becomes empty, giving a negative shift.
                currentIndex += newText.Length - sourceLength;
                // The text is set before the caret index so the new index refers to the new
                // string.
                Subject = newText;
                SubjectPositionIndex = currentIndex;
            }
            
            if (IsTextSelected)
            {
                var source = Text;
                var currentIndex = TextPositionIndex;
                var sourceLength = source?.Length ?? 0;
                var newText = NotificationTagProcessor.InsertTagToDisplayText(source, _tagContext, currentIndex, tagProperty) ?? string.Empty;
                currentIndex += newText.Length - sourceLength;
                Text = newText;
                TextPositionIndex = currentIndex;
            }
        }

        /// <summary>
        /// Per-property error lookup: only Subject can yield an error, and finding one also stores
        /// it in ValidationText.
        /// </summary>
        public override string this[string columnName]
        {
            get
            {
                if (columnName == nameof(Subject))
                {
                    if (string.IsNullOrEmpty(Subject))
                        return ValidationText = Resources.Validation_EmptyFieldError;
                }
                return string.Empty;
            }
        }
        
        /// <summary>
        /// Explicit interface members forward to the members inherited from ViewModelBase.
        /// </summary>
        string INotificationMessageViewModel.ValidationText => ValidationText;

        /// <summary>
        /// Subscriptions go straight to the base event, so handlers attached through the interface
        /// and directly share one list.
        /// </summary>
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
