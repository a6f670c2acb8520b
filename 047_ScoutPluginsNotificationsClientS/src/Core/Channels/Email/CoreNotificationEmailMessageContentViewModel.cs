/*
 * Holds the editable subject, body and HTML flag of an email notification template. Stored raw
 * text is turned into display text with the tag context on the way in (ApplyContent,
 * ApplyDefaultContent) and back on the way out (GetMessageTemplate). The view reports focus and
 * caret positions through the selection flags and position indices. InsertTag uses these to insert
 * a tag at the caret and then moves the caret past it. Validity depends only on a non-empty
 * Subject.
 */
using System;
using System.Diagnostics.CodeAnalysis;

using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Properties;
using Scout.Plugins.Core.Notifications.Channels;
using Scout.Plugins.Notifications.Client.Messages;
using Scout.Plugins.Core.Notifications.Tags;
using Scout.Plugins.Core.Notifications.Core.Channels.Email;


namespace Scout.Plugins.Notifications.Client.Studio.Core.Channels.Email
{
    [SuppressMessage("ReSharper", "InheritdocConsiderUsage")]
    public class CoreNotificationEmailMessageContentViewModel : ViewModelBase, INotificationMessageViewModel
    {
        #region Fields

        private string _subject;
        private string _text;
        private bool _isHtml;
        private int _subjectPositionIndex;
        private int _textPositionIndex;
        private bool _isSubjectSelected;
        private bool _isTextSelected;
        /// <summary>
        /// Tag context used for every conversion between raw and display text, and for tag
        /// insertion.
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

            // There is no equality check: each assignment raises the notification and then
            // revalidates.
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

        public bool IsHtml
        {
            get
            {
                return _isHtml;
            }

            set
            {
                _isHtml = value;
                RaisePropertyChanged(nameof(IsHtml));
                Validate();
            }
        }

        /// <summary>
        /// Computed, with no setter; both selection-flag setters raise its change notification.
        /// </summary>
        public bool CanInsertTag
        {
            get { return IsSubjectSelected || IsTextSelected; }
        }

        /// <summary>
        /// This setter does not validate. The view listens for this property name and moves the
        /// subject caret.
        /// </summary>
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

        public CoreNotificationEmailMessageContentViewModel(NotificationTagContext tagContext)
        {
            _tagContext = tagContext;
        }

        #endregion


        #region Validation

        /// <summary>
        /// Only Subject counts: null or empty makes the message invalid, whatever Text and IsHtml
        /// hold. For example, Subject "" with Text "Body" gives IsValid false.
        /// </summary>
        private void Validate()
        {
            IsValid = string.IsNullOrEmpty(Subject) == false;
        }

        #endregion


        #region INotificationMessageViewModel Implementation

        /// <summary>
        /// If Init runs before ApplyContent, a null template falls back to the current IsHtml, so a
        /// message without content starts as HTML.
        /// </summary>
        public void Init()
        {
            IsHtml = true;
        }

        /// <summary>
        /// Turns the display text in both fields back into raw form through the tag context, the
        /// reverse of ApplyContent, and keeps the current IsHtml.
        /// </summary>
        public INotificationChannelMessageTemplate GetMessageTemplate()
        {
            string subject = NotificationTagProcessor.GetRawText(Subject, _tagContext);
            string text = NotificationTagProcessor.GetRawText(Text, _tagContext);

            return new EmailNotificationMessageTemplate(subject, text, IsHtml);
        }

        /// <summary>
        /// Header becomes the subject. LongText is preferred for the body, and ShortText is used
        /// when LongText is null or empty: LongText "" with ShortText "Done" gives "Done". With a
        /// null argument the current Subject and Text are passed on. Everything goes through
        /// ApplyContent, so the selection and caret are reset as well.
        /// </summary>
        public void ApplyDefaultContent(NotificationMessageDefaultContent defaultContent)
        {
            string subject = defaultContent != null ? defaultContent.Header : Subject;
            string text = defaultContent?.LongText ?? "";

            if (string.IsNullOrEmpty(text))
                text = defaultContent != null ? defaultContent.ShortText : Text;

            EmailNotificationMessageTemplate content = new EmailNotificationMessageTemplate(subject, text, IsHtml);
            ApplyContent(content);
        }

        /// <summary>
        /// A null template becomes an empty one that keeps IsHtml. The body box is then made the
        /// active box with its caret at the end; a body of "Hello" gives TextPositionIndex 5.
        /// </summary>
        public void ApplyContent(EmailNotificationMessageTemplate content)
        {
            if (content == null)
                content = new EmailNotificationMessageTemplate("", "", IsHtml);

            Subject = NotificationTagProcessor.GetDisplayText(content.Subject, _tagContext);
            Text = NotificationTagProcessor.GetDisplayText(content.Text, _tagContext);
            IsHtml = content.IsHtml;

            IsSubjectSelected = false;
            IsTextSelected = true;
            TextPositionIndex = Text?.Length ?? 0;

            Validate();
        }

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

                // Moves the caret by however much the text grew, so it lands after the tag. Caret
                // 5 in a 6-character subject, with a 6-character tag, gives 12 characters and
                // caret 5 + (12 - 6) = 11.
                positionIndex = positionIndex + (newText.Length - currentTextLength);

                // The text is assigned before the index, so the caret move the view makes on the
                // index notification applies to the new text.
                Subject = newText;
                SubjectPositionIndex = positionIndex;
            }

            // This is a separate if, not an else; if both flags were set, the tag would go into
            // both fields.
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
            // Only an empty Subject yields an error; that resource message is stored in
            // ValidationText and returned. Every other case returns an empty string.
            get
            {
                if (columnName == nameof(Subject) && string.IsNullOrEmpty(Subject))
                    return ValidationText = Resources.Validation_EmptyFieldError;

                return string.Empty;
            }
        }

        /// <summary>
        /// These explicit interface members expose the base class's ValidationText and events under
        /// the interface's names.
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
