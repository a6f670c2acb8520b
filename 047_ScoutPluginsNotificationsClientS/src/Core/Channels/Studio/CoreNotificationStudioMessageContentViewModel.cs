/*
 * Holds a Studio notification while it is edited: subject, body, color and sound flag. Subject and
 * body are kept as display text, converted from and to raw template text with
 * NotificationTagProcessor and the tag context. The view reports which field is selected and where
 * each caret is, and InsertTag uses that state to place a tag and move the caret past it. IsValid
 * requires a non-empty subject. The editor calls Init, then ApplyContent, and GetMessageTemplate
 * builds the result from the current state.
 */
using System;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Commands;
using Scout.Plugins.Core.Notifications.Channels;
using Scout.Plugins.Core.Notifications.Core.Channels.Studio;
using Scout.Plugins.Core.Notifications.Tags;
using Scout.Plugins.Notifications.Client.Messages;

namespace Scout.Plugins.Notifications.Client.Studio.Core.Channels.Studio
{
    public sealed class CoreNotificationStudioMessageContentViewModel : ViewModelBase, INotificationMessageViewModel
    {
        #region Properties

        private string _subject;
        private string _text;
        private int _subjectPositionIndex;
        private int _textPositionIndex;
        private bool _isSubjectSelected;
        private bool _isTextSelected;
        /// <summary>
        /// Backing store for MessageColor and the color written into templates. The setter converts
        /// a WPF Color into this value.
        /// </summary>
        private StudioNotificationColor _notificationColor;
        private bool _playSound;
        /// <summary>
        /// Both images are created once in the constructor. PlaySound swaps between them instead of
        /// creating new ones.
        /// </summary>
        private readonly Image _soundOnImage;
        private readonly Image _soundOffImage;
        private readonly NotificationTagContext _tagContext;

        /// <summary>
        /// Each assignment re-runs Validate, so IsValid follows the subject as it is typed.
        /// </summary>
        public string Subject
        {
            get 
            { 
                return _subject; 
            }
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
        /// True when either field is flagged as selected. Both flag setters raise this property's
        /// change so that bound commands update.
        /// </summary>
        public bool CanInsertTag => IsSubjectSelected || IsTextSelected;

        /// <summary>
        /// Raised even when the value is unchanged. The view moves its caret only when the value
        /// differs from the caret.
        /// </summary>
        public int SubjectPositionIndex
        {
            get { return _subjectPositionIndex; }
            set
            {
                _subjectPositionIndex = value;

                RaisePropertyChanged(nameof(SubjectPositionIndex));
            }
        }

        public int TextPositionIndex
        {
            get { return _textPositionIndex; }
            set
            {
                _textPositionIndex = value;

                RaisePropertyChanged(nameof(TextPositionIndex));
            }
        }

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
        /// Converts between the stored color components and a WPF Color. For example, Colors.Black
        /// is stored as alpha 255 with red, green and blue at 0.
        /// </summary>
        public Color MessageColor
        {
            get { return Color.FromArgb(_notificationColor.Alpha, _notificationColor.Red, _notificationColor.Green, _notificationColor.Blue); }
            set { _notificationColor = new StudioNotificationColor(value.A, value.R, value.G, value.B); }
        }

        /// <summary>
        /// The setter updates the image and tooltip together and raises change notifications for
        /// those two properties.
        /// </summary>
        public bool PlaySound
        {
            get
            {
                return _playSound;
            }
            private set
            {
                _playSound = value;

                PlaySoundImage = _playSound ? _soundOnImage : _soundOffImage;
                PlaySoundTooltip = _playSound ? Properties.Resources.NotificationEditor_MessagesPage_SoundOnText : Properties.Resources.NotificationEditor_MessagesPage_SoundOffText;

                RaisePropertyChanged(nameof(PlaySoundImage));
                RaisePropertyChanged(nameof(PlaySoundTooltip));
            }
        }

        public Image PlaySoundImage { get; private set; }
        
        public string PlaySoundTooltip { get; private set; }
        
        #endregion

        #region Commands

        public DelegateCommand ChangePlaySoundCommand { get; private set; }

        #endregion

        #region Constructors

        public CoreNotificationStudioMessageContentViewModel(NotificationTagContext tagContext)
        {
            _tagContext = tagContext;

            _soundOnImage = new Image { Source = new BitmapImage(new Uri("/Scout.Plugins.Notifications.Client.Studio;component/Images/Music.png", UriKind.Relative)) };
            _soundOffImage = new Image { Source = new BitmapImage(new Uri("/Scout.Plugins.Notifications.Client.Studio;component/Images/No sound.png", UriKind.Relative)) };

            // _playSound is still false here, so the view starts with the sound-off image and
            // tooltip.
            PlaySoundImage = _playSound ? _soundOnImage : _soundOffImage;
            PlaySoundTooltip = _playSound ? Properties.Resources.NotificationEditor_MessagesPage_SoundOnText : Properties.Resources.NotificationEditor_MessagesPage_SoundOffText;
            
            // Each execution flips PlaySound, which refreshes the image and tooltip.
            ChangePlaySoundCommand = new DelegateCommand(() => PlaySound = !PlaySound);
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Sets the starting color to black. ApplyContent later overwrites it with the template's
        /// color.
        /// </summary>
        public void Init()
        {
            MessageColor = Colors.Black;
        }

        private void Validate()
        {
            // Only the subject decides validity. An empty body is allowed.
            IsValid = !string.IsNullOrEmpty(Subject);
        }

        /// <summary>
        /// Converts the display text back to raw template text. The color and sound flag come from
        /// the current state.
        /// </summary>
        public INotificationChannelMessageTemplate GetMessageTemplate()
        {
            var title = NotificationTagProcessor.GetRawText(Subject, _tagContext);
            var text = NotificationTagProcessor.GetRawText(Text, _tagContext);

            return new StudioNotificationMessageTemplate(title, text, _notificationColor, _playSound);
        }

        /// <summary>
        /// With defaults present, the header becomes the subject and the body prefers LongText,
        /// falling back to ShortText. For example, an empty LongText and a ShortText of "Speeding"
        /// give the body "Speeding". With null defaults, the current subject and body are passed
        /// back through ApplyContent.
        /// </summary>
        public void ApplyDefaultContent(NotificationMessageDefaultContent defaultContent)
        {
            var header = defaultContent != null ? defaultContent.Header : Subject;
            var text = defaultContent?.LongText ?? string.Empty;
            if (string.IsNullOrEmpty(text))
            {
                text = defaultContent != null ? defaultContent.ShortText : Text;
            }

            var template = new StudioNotificationMessageTemplate(header, text, _notificationColor, _playSound);

            ApplyContent(template);
        }

        /// <summary>
        /// A null template becomes an empty one that keeps the current color and sound flag. All
        /// fields are then reloaded from the template.
        /// </summary>
        public void ApplyContent(StudioNotificationMessageTemplate content)
        {
            if (content == null)
                content = new StudioNotificationMessageTemplate(string.Empty, string.Empty, _notificationColor, _playSound);

            Subject = NotificationTagProcessor.GetDisplayText(content.Title, _tagContext);
            Text = NotificationTagProcessor.GetDisplayText(content.Text, _tagContext);
            PlaySound = content.PlaySound;
            IsSubjectSelected = false;
            // The body is marked as selected so that tag insertion targets it until the subject
            // box gets focus.
            IsTextSelected = true;
            // The caret goes to the end of the body. For example, a body of "Alert" gives position
            // 5, and a null body gives 0.
            TextPositionIndex = Text != null ? Text.Length : 0;
            MessageColor = Color.FromArgb(content.Color.Alpha, content.Color.Red, content.Color.Green, content.Color.Blue);

            // IsValid is recomputed once more after every field has been assigned.
            Validate();
        }

        /// <summary>
        /// Returns without changes when no field is selected or no tag is given. The two branches
        /// are independent, so if both flags were true the tag would go into both fields. The
        /// view's focus handlers keep the flags exclusive.
        /// </summary>
        public void InsertTag(NotificationTagPropertyIdentity tagProperty)
        {
            if (!CanInsertTag || tagProperty == null)
                return;

            if (IsSubjectSelected)
            {
                var currentText = Subject;
                var currentPositionIndex = SubjectPositionIndex;
                var currentLength = currentText?.Length ?? 0;
                var resultText = NotificationTagProcessor.InsertTagToDisplayText(currentText, _tagContext, currentPositionIndex, tagProperty) ?? string.Empty;
                // The caret advances by the growth in length. For example, a subject of length 4
                // with the caret at 2 that grows to length 10 moves the caret to 8.
                currentPositionIndex += resultText.Length - currentLength;

                // Apply after computations to prevent accidental use of currently entered text.
                Subject = resultText;

                // Apply after computations to prevent accidental cursor movement by unexpected templates.
                SubjectPositionIndex = currentPositionIndex;
            }

            if (IsTextSelected)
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
        }

        #endregion

        #region IDataErrorInfo Members

        /// <summary>
        /// Data-error lookup used by bindings. Only the Subject column can report an error, and
        /// reporting it also stores the message in ValidationText.
        /// </summary>
        public override string this[string columnName]
        {
            get
            {
                if (columnName == nameof(Subject) && string.IsNullOrEmpty(Subject))
                {
                    return ValidationText = Scout.Infrastructure.Client.Properties.Resources.Validation_EmptyFieldError;
                }

                return string.Empty;
            }
        }

        #endregion

        #region INotificationMessageViewModel

        /// <summary>
        /// The explicit interface members forward to the matching ViewModelBase members.
        /// </summary>
        string INotificationMessageViewModel.ValidationText => ValidationText;

        event EventHandler INotificationMessageViewModel.IsBusyChanged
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

        event EventHandler INotificationMessageViewModel.IsValidChanged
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

        event EventHandler INotificationMessageViewModel.ValidationTextChanged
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

        event EventHandler INotificationMessageViewModel.Changed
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
