/*
 * Wraps a unit note so a view can bind to it. Text edits are written straight to the wrapped note
 * and announced through change notifications. The editing flag picks the text brush. The indexer
 * reports a validation error when the text is empty.
 */
namespace Scout.Explorer.Modules.OnlineData.UnitNotes
{
    using System;
    using System.Threading;
    using System.Windows.Media;

    using Scout.Infrastructure.Client;
    using Scout.Plugins.Core.UnitNotes;

    public class UnitNoteViewModel : ViewModelBase
    {
        private readonly UnitNoteDto _unitNote;

        private bool _isEditing;
        private Brush _textBrush;

        private static readonly Brush SelectedBrush = Brushes.DodgerBlue;
        private static readonly Brush NotSelectedBrush = Brushes.Black;

        public UnitNoteDto UnitNote
        {
            get { return _unitNote; }
        }

        public string Text
        {
            get { return _unitNote.Text; }
            set
            {
                _unitNote.Text = value;
                RaisePropertyChanged("Text");
            }
        }

        public string AccountName
        {
            get { return _unitNote.AccountName; }
        }

        public string DateTimeText
        {
            // Formats the UTC timestamp with the UI culture as it is, without converting it to
            // local time.
            get { return _unitNote.TimeStampUtc.ToString(Thread.CurrentThread.CurrentUICulture); }
        }

        public DateTime DateTime
        {
            get { return _unitNote.TimeStampUtc; }
        }

        public bool IsEditing
        {
            get { return _isEditing; }
            set
            {
                _isEditing = value;
                RaisePropertyChanged("IsEditing");

                // Every assignment, even to the same value, resets the brush: true gives
                // DodgerBlue and false gives Black.
                TextBrush = value ? SelectedBrush : NotSelectedBrush;
            }
        }

        public Brush TextBrush
        {
            get { return _textBrush; }
            private set
            {
                _textBrush = value;
                RaisePropertyChanged("TextBrush");
            }
        }

        public UnitNoteViewModel(UnitNoteDto unitNote)
        {
            _unitNote = unitNote;

            // This goes through the setter rather than the field so TextBrush starts as Black
            // instead of null.
            IsEditing = false;
        }

        public override string this[string columnName]
        {
            get
            {
                // Base validation wins. Only when it returns null or empty is the Text rule
                // checked, so "" yields the empty-field message and "abc" yields null.
                string result = base[columnName];
                if (!string.IsNullOrEmpty(result))
                    return result;

                switch (columnName)
                {
                    case "Text":
                        return string.IsNullOrEmpty(Text)
                            ? Infrastructure.Client.Properties.Resources.Validation_EmptyFieldError
                            : null;
                    default:
                        return null;
                }
            }
        }
    }
}
