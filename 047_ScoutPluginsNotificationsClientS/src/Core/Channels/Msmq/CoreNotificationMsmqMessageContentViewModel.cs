/*
 * Edits an MSMQ notification template made of a title, shown here as Subject, and a body text.
 * Loading turns raw template text into display text through the tag context, and
 * GetMessageTemplate converts it back. The view sets which field is active and its caret offset;
 * InsertTag places a tag there and advances the caret. The message is valid when Subject is not
 * empty.
 */
using System;
using System.Diagnostics.CodeAnalysis;

using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Properties;
using Scout.Plugins.Core.Notifications.Channels;
using Scout.Plugins.Core.Notifications.Tags;
using Scout.Plugins.Notifications.Client.Messages;
using Scout.Plugins.Core.Notifications.Core.Channels.Msmq;


namespace Scout.Plugins.Notifications.Client.Studio.Core.Channels.Msmq
{
    [SuppressMessage("ReSharper", "InheritdocConsiderUsage")]
    public class CoreNotificationMsmqMessageContentViewModel : ViewModelBase, INotificationMessageViewModel
    {
        #region Fields

        private string _subject;
        private string _text;

        private int _subjectPositionIndex;
        private int _textPositionIndex;
        private bool _isSubjectSelected;
        private bool _isTextSelected;
        /// <summary>
        /// Tag context shared by every raw/display conversion and by tag insertion.
        /// </summary>
        private readonly NotificationTagContext _tagContext;

        #endregion


        #region Properties

        public string Subject
        {
            get
            {
                return _subject;
            }

            // Each assignment, even of an equal value, notifies and then revalidates.
            set
            {
                _subject = value;
                RaisePropertyChanged(nameof(Subject));
                Validate();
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
                Validate();
            }
        }

        /// <summary>
        /// Derived from the two flags; their setters raise its change notification.
        /// </summary>
        public bool CanInsertTag
        {
            get { return IsSubjectSelected || IsTextSelected; }
        }

        public int SubjectPositionIndex
        {
            get
            {
                return _subjectPositionIndex;
            }

            set
            {
                _subjectPositionIndex = value;
                RaisePropertyChanged(nameof(SubjectPositionIndex));
            }
        }

        public int TextPositionIndex
        {
            get
            {
                return _textPositionIndex;
            }

            set
            {
                _textPositionIndex = value;
                RaisePropertyChanged(nameof(TextPositionIndex));
            }
        }

        public bool IsSubjectSelected
        {
            get
            {
                return _isSubjectSelected;
            }

            set
            {
                _isSubjectSelected = value;
                RaisePropertyChanged(nameof(IsSubjectSelected));
                RaisePropertyChanged(nameof(CanInsertTag));
            }
        }

        public bool IsTextSelected
        {
            get
            {
                return _isTextSelected;
            }

            set
            {
                _isTextSelected = value;
                RaisePropertyChanged(nameof(IsTextSelected));
                RaisePropertyChanged(nameof(CanInsertTag));
            }
        }

        #endregion


        #region Init

        public CoreNotificationMsmqMessageContentViewModel(NotificationTagContext tagContext)
        {
            _tagContext = tagContext;
        }

        #endregion


        #region Validation

        /// <summary>
        /// A null or empty Subject makes the message invalid; Text may be empty.
        /// </summary>
        private void Validate()
        {
            IsValid = string.IsNullOrEmpty(Subject) == false;
        }

        #endregion


        #region INotificationMessageViewModel Implementation

        /// <summary>
        /// Empty, as there are no defaults to set before content is applied.
        /// </summary>
        public void Init()
        {
        }

        /// <summary>
        /// The display text in both fields is converted back to raw form and becomes the template's
        /// title and text.
        /// </summary>
        public INotificationChannelMessageTemplate GetMessageTemplate()
        {
            string subject = NotificationTagProcessor.GetRawText(Subject, _tagContext);
            string text = NotificationTagProcessor.GetRawText(Text, _tagContext);

            return new MsmqNotificationMessageTemplate(subject, text);
        }

        /// <summary>
        /// Header is the title. The body is LongText, or ShortText when LongText is null or empty:
        /// LongText null and ShortText "Alert" give "Alert". A null argument reuses the current
        /// Subject and Text. The result is applied through ApplyContent, which also resets the
        /// selection and caret.
        /// </summary>
        public void ApplyDefaultContent(NotificationMessageDefaultContent defaultContent)
        {
            string subject = defaultContent != null ? defaultContent.Header : Subject;
            string text = defaultContent?.LongText ?? "";

            if (string.IsNullOrEmpty(text))
                text = defaultContent != null ? defaultContent.ShortText : Text;

            MsmqNotificationMessageTemplate content = new MsmqNotificationMessageTemplate(subject, text);
            ApplyContent(content);
        }

        /// <summary>
        /// Null becomes an empty template. The template's Title fills Subject, and the body box is
        /// then made active with its caret at the end: a 7-character body gives TextPositionIndex
        /// 7.
        /// </summary>
        public void ApplyContent(MsmqNotificationMessageTemplate content)
        {
            if (content == null)
                content = new MsmqNotificationMessageTemplate("", "");

            Subject = NotificationTagProcessor.GetDisplayText(content.Title, _tagContext);
            Text = NotificationTagProcessor.GetDisplayText(content.Text, _tagContext);

            IsSubjectSelected = false;
            IsTextSelected = true;
            TextPositionIndex = Text?.Length ?? 0;

            Validate();
        }

        /// <summary>
        /// Returns with no change if neither field is active or no tag is given.
        /// </summary>
        public void InsertTag(NotificationTagPropertyIdentity tagProperty)
        {
            if (CanInsertTag == false || tagProperty == null)
                return;

            if (IsSubjectSelected)
            {
                string currentText = Subject;
                int positionIndex = SubjectPositionIndex;
                int currentTextLength = currentText?.Length ?? 0;

                string newText = NotificationTagProcessor.InsertTagToDisplayText(currentText, _tagContext, positionIndex, tagProperty) ?? String.Empty;

                // The caret moves forward by the number of characters the insertion added. Caret 0
                // in "Hi", with a 5-character tag, gives 7 characters and caret 0 + (7 - 2) = 5,
                // right after the tag.
                positionIndex = positionIndex + (newText.Length - currentTextLength);

                // The text is set first, so the caret move the view makes on the index
                // notification applies to the new text.
                Subject = newText;
                SubjectPositionIndex = positionIndex;
            }

            if (IsTextSelected)
            {
                string currentText = Text;
                int positionIndex = TextPositionIndex;
                int currentTextLength = currentText?.Length ?? 0;

                string newText = NotificationTagProcessor.InsertTagToDisplayText(currentText, _tagContext, positionIndex, tagProperty) ?? String.Empty;

                positionIndex = positionIndex + (newText.Length - currentTextLength);

                Text = newText;
                TextPositionIndex = positionIndex;
            }
        }

        [SuppressMessage("ReSharper", "BaseObjectGetHashCodeCallInGetHashCode")]
        public override string this[string columnName]
        {
            // Only an empty Subject is reported; its resource message is written to ValidationText
            // and returned. Any other case gives an empty string.
            get
            {
                if (columnName == nameof(Subject) && string.IsNullOrEmpty(Subject))
                    return ValidationText = Resources.Validation_EmptyFieldError;

                return string.Empty;
            }
        }

        /// <summary>
        /// These explicit members route the interface's ValidationText and events to the base class
        /// members of the same names.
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

        #endregion
    }
}
