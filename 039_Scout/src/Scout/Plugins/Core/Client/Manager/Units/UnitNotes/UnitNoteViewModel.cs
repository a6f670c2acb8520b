/*
 * Wraps a unit note DTO for data binding. Text and AccountName write straight through to the
 * wrapped DTO and raise change notifications, so edits land on the same object that UnitNote
 * returns. DateTime is read-only and formats the stored UTC timestamp with the current UI culture,
 * without converting it to local time. The indexer adds a required-field rule for Text on top of
 * base validation.
 */
using Scout.Plugins.Core.UnitNotes;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Properties;
using System.Threading;
using System;

namespace Scout.Plugins.Core.Client.Manager.Units.UnitNotes
{
    /// <summary>
    /// Wraps UnitNote Dto for view
    /// </summary>
    public class UnitNoteViewModel : ViewModelBase 
    {
        private readonly UnitNoteDto _unitNote;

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
                this.RaisePropertyChanged("Text");
            }
        }

        public string AccountName
        {
            get { return _unitNote.AccountName; }
            set
            {
                _unitNote.AccountName = value;
                this.RaisePropertyChanged("AccountName");
            }
        }

        public string DateTime
        {
            // The timestamp has no setter of its own, so bindings learn its value only through the
            // notification sent by the constructor.
            get { return _unitNote.TimeStampUtc.ToString(Thread.CurrentThread.CurrentUICulture); }
        }

        public UnitNoteViewModel(UnitNoteDto unitNote)
        {
            _unitNote = unitNote;
            // Notifies bindings of every property once the DTO is in place.
            this.RaiseAllPropertiesChanged();
        }

        /// <summary>
        /// Base validation wins; otherwise Text reports the empty-field error when its
        /// current value is empty.
        /// </summary>
        public override string this[string columnName]
        {
            get
            {
                var message = base[columnName];
                if (!string.IsNullOrEmpty(message)) return message;
                // Both null and "" fail this check, while whitespace such as "  " passes.
                if (columnName == "Text" && string.IsNullOrEmpty(Text)) return Resources.Validation_EmptyFieldError;
                return null;
            }
        }
    }
}
