/*
 * Holds the subject and body of a Kafka notification message for an editor and tracks which field
 * is selected and its caret position, so tags can be inserted there. Content arrives through
 * ApplyDefaultContent or ApplyContent, which pass each field through
 * NotificationTagProcessor.GetDisplayText. GetMessageTemplate passes the edited fields back
 * through GetRawText into a KafkaNotificationMessageTemplate. Setting Subject or Text raises
 * change notifications and recomputes IsValid, which depends only on Subject being non-empty. The
 * explicit interface members forward the interface's events and ValidationText to the inherited
 * members.
 */
using Scout.Infrastructure.Client;
using Scout.Plugins.Notifications.Client.Messages;
using Scout.Plugins.Core.Notifications.Core.Channels.Kafka;
using Scout.Plugins.Core.Notifications.Channels;
using Scout.Plugins.Core.Notifications.Tags;

namespace Scout.Plugins.Notifications.Client.Studio.Core.Channels.Kafka {
    public class CoreNotificationKafkaMessageContentViewModel : ViewModelBase, INotificationMessageViewModel {
        private string _subject;

        public string Subject {
            get { return _subject; }
            set { _subject = value; RaisePropertyChanged(nameof(Subject)); Validate(); }
        }

        private string _text;

        public string Text {
            get { return _text; }
            set { _text = value; RaisePropertyChanged(nameof(Text)); Validate(); }
        }

        /// <summary>
        /// Derived from the two selection flags, whose setters also raise its change notification.
        /// </summary>
        public bool CanInsertTag {
            get { return IsSubjectSelected || IsTextSelected; }
        }

        private int _subjectPositionIndex;

        public int SubjectPositionIndex {
            get { return _subjectPositionIndex; }
            set { _subjectPositionIndex = value; RaisePropertyChanged(nameof(SubjectPositionIndex)); }
        }

        private int _textPositionIndex;

        public int TextPositionIndex {
            get { return _textPositionIndex; }
            set { _textPositionIndex = value; RaisePropertyChanged(nameof(TextPositionIndex)); }
        }

        private bool _isSubjectSelected;

        public bool IsSubjectSelected {
            get { return _isSubjectSelected; }
            set { _isSubjectSelected = value; RaisePropertyChanged(nameof(IsSubjectSelected)); RaisePropertyChanged(nameof(CanInsertTag)); }
        }

        private bool _isTextSelected;

        public bool IsTextSelected {
            get { return _isTextSelected; }
            set { _isTextSelected = value; RaisePropertyChanged(nameof(IsTextSelected)); RaisePropertyChanged(nameof(CanInsertTag)); }
        }

        private readonly NotificationTagContext _tagContext;

        /// <summary>
        /// The tag context is passed to every NotificationTagProcessor call in this class.
        /// </summary>
        public CoreNotificationKafkaMessageContentViewModel(NotificationTagContext tagContext) {
            _tagContext = tagContext;
        }

        /// <summary>
        /// Only Subject is checked, so an empty Text still counts as valid.
        /// </summary>
        private void Validate() {
            IsValid = !string.IsNullOrEmpty(Subject);
        }

        public void Init() {

        }

        public INotificationChannelMessageTemplate GetMessageTemplate() {
            var subject = NotificationTagProcessor.GetRawText(Subject, _tagContext);
            var text = NotificationTagProcessor.GetRawText(Text, _tagContext);

            return new KafkaNotificationMessageTemplate(subject, text);
        }

        /// <summary>
        /// With null defaultContent the current Subject and Text are kept, because text starts as
        /// "" and falls through to Text. Otherwise Header becomes the subject, and ShortText is
        /// used when LongText is null or empty.
        /// </summary>
        public void ApplyDefaultContent(NotificationMessageDefaultContent defaultContent) {
            var subject = defaultContent != null ? defaultContent.Header : Subject;
            var text = defaultContent != null ? defaultContent.LongText : "";
            if (string.IsNullOrEmpty(text))
                text = defaultContent != null ? defaultContent.ShortText : Text;

            var kafkaContent = new KafkaNotificationMessageTemplate(subject, text);
            ApplyContent(kafkaContent);
        }

        public void ApplyContent(KafkaNotificationMessageTemplate content) {
            // A null template is treated as two empty fields.
            if (content == null) content = new KafkaNotificationMessageTemplate("", "");

            Subject = NotificationTagProcessor.GetDisplayText(content.Title, _tagContext);
            Text = NotificationTagProcessor.GetDisplayText(content.Text, _tagContext);

            // After loading, the body field is selected with its caret at the end, so "Hello"
            // gives TextPositionIndex 5.
            IsSubjectSelected = false;
            IsTextSelected = true;
            TextPositionIndex = Text?.Length ?? 0;

            Validate();
        }

        /// <summary>
        /// Both branches run if both flags are set, each inserting at its own caret.
        /// </summary>
        public void InsertTag(NotificationTagPropertyIdentity tagProperty) {
            if (!CanInsertTag || tagProperty == null)
                return;

            if (IsSubjectSelected) {
                var text = Subject;
                var positionIndex = SubjectPositionIndex;

                var originalLength = text?.Length ?? 0;

                var newText = NotificationTagProcessor.InsertTagToDisplayText(text, _tagContext, positionIndex, tagProperty) ?? string.Empty;
                // The caret moves by the change in length: caret 3 in a 6-character subject that
                // grows to 14 gives caret 11. A null result becomes empty and gives a negative
                // shift.
                var newPositionIndex = positionIndex + (newText.Length - originalLength);

                Subject = newText;
                SubjectPositionIndex = newPositionIndex;
            }

            if (IsTextSelected) {
                var text = Text;
                var positionIndex = TextPositionIndex;

                var originalLength = text?.Length ?? 0;

                var newText = NotificationTagProcessor.InsertTagToDisplayText(text, _tagContext, positionIndex, tagProperty) ?? string.Empty;
                var newPositionIndex = positionIndex + (newText.Length - originalLength);

                Text = newText;
                TextPositionIndex = newPositionIndex;
            }
        }

        /// <summary>
        /// Per-column validation message: only an empty Subject yields text, and that text is also
        /// stored in ValidationText. A non-empty Subject or any other column returns an empty
        /// string and leaves ValidationText unchanged.
        /// </summary>
        public override string this[string columnName] {
            get {
                if (columnName == nameof(Subject) && string.IsNullOrEmpty(Subject))
                    return ValidationText = Infrastructure.Client.Properties.Resources.Validation_EmptyFieldError;

                return string.Empty;
            }
        }

        #region INotificationMessageViewModel
        /// <summary>
        /// These explicit members expose the inherited ValidationText and events under the
        /// interface's names without adding state.
        /// </summary>
        string INotificationMessageViewModel.ValidationText => ValidationText;

        event System.EventHandler INotificationMessageViewModel.IsBusyChanged {
            add { IsBusyChanged += value; }
            remove { IsBusyChanged -= value; }
        }

        event System.EventHandler INotificationMessageViewModel.IsValidChanged {
            add { IsValidChanged += value; }
            remove { IsValidChanged -= value; }
        }

        event System.EventHandler INotificationMessageViewModel.ValidationTextChanged {
            add { ValidationTextChanged += value; }
            remove { ValidationTextChanged -= value; }
        }

        event System.EventHandler INotificationMessageViewModel.Changed {
            add { Changed += value; }
            remove { Changed -= value; }
        }
        #endregion
    }
}
