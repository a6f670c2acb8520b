/*
 * Backs a dialog that lists a unit's notes, filters them by a date range, and lets the user add,
 * edit and delete notes through UnitsModel callbacks. The constructor wraps each incoming DTO in a
 * UnitNoteViewModel and shows them through a CollectionViewSource sorted by DateTime, whose filter
 * reads BeginDateTime and EndDateTime when Search refreshes the view. EditNote sets SelectedNote,
 * which copies that note's text into Text and switches SendNote from creating a note to updating
 * that one. Finish sends pending text when CanSendNote allows it and then raises Completed, and
 * Cancel raises Completed directly.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows.Data;
using System.Windows.Media;
using Scout.Explorer.Modules.OnlineData.Properties;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Dialog;
using Scout.Infrastructure.Repositories;
using Scout.Plugins.Core.Client.Units;
using Scout.Infrastructure.Security;
using System.Threading;
using System.Threading.Tasks;
using Scout.Infrastructure.Authorization;
using Scout.Plugins.Core;
using Scout.Plugins.Core.Client.DateHelpers;
using Scout.Plugins.Core.ObjectOperations;
using Scout.Plugins.Core.Scopes;
using Scout.Plugins.Core.UnitNotes;

namespace Scout.Explorer.Modules.OnlineData.UnitNotes
{
    /// <summary>
    /// Implements IDialog, so the hosting dialog takes its title from HeaderSettings and its OK and
    /// Cancel buttons from FooterSettings, and listens for Completed.
    /// </summary>
    public class UnitNotesViewModel : ViewModelBase, IDialog
    {
        private readonly UnitViewModel _unit;
        private ObservableCollection<UnitNoteViewModel> _unitNotes;
        private CollectionViewSource _unitNotesView;
        private DelegateCommand _searchCommand;
        private DelegateCommand _sendCommand;
        private DelegateCommand<UnitNoteViewModel> _editCommand;
        private DelegateCommand<UnitNoteViewModel> _deleteCommand;
        private DelegateCommand _finishCommand;
        private DelegateCommand _cancelCommand;
        private UnitNoteViewModel _selectedNote;
        /// <summary>
        /// Each bound is kept as a validity flag plus a date; clearing a bound only clears the
        /// flag, so the stored date stays and the other bound's setter still compares against it.
        /// </summary>
        private bool _isBeginDateTimeValid;
        private DateTime _beginDateTime;
        private bool _isEndDateTimeValid;
        private DateTime _endDateTime;
        private string _text;
        /// <summary>
        /// TextBorderBrush switches between these two: DodgerBlue while IsEditing is true, gray
        /// otherwise.
        /// </summary>
        private static readonly Brush SelectedBrush = Brushes.DodgerBlue;
        private static readonly Brush NotSelectedBrush = Brushes.Gray;
        private Brush _textBorderBrush;
        private bool _isEditing;
        /// <summary>
        /// Stays null until the CurrentAccount getter finds a security provider and looks up the
        /// account.
        /// </summary>
        private AccountDto _currentAccount;

        /// <summary>
        /// Occurs when operation is completed.
        /// </summary>
        public event EventHandler<DialogResultEventArgs> Completed;

        /// <summary>
        /// Gets or sets the unit notes.
        /// </summary>
        /// <value>
        /// The unit notes.
        /// </value>
        public ObservableCollection<UnitNoteViewModel> UnitNotes
        {
            get { return _unitNotes; }
            set { _unitNotes = value; }
        }

        /// <summary>
        /// Gets or sets the unit notes view.
        /// </summary>
        /// <value>
        /// The unit notes view.
        /// </value>
        public CollectionViewSource UnitNotesView
        {
            get { return _unitNotesView; }
            set { _unitNotesView = value; }
        }

        /// <summary>
        /// The search command.
        /// </summary>
        /// <value>
        /// The search command.
        /// </value>
        public DelegateCommand SearchCommand
        {
            get { return _searchCommand; }
            set { _searchCommand = value; }
        }

        /// <summary>
        /// The send command.
        /// </summary>
        /// <value>
        /// The send command.
        /// </value>
        public DelegateCommand SendCommand
        {
            get { return _sendCommand; }
            set { _sendCommand = value; }
        }

        /// <summary>
        /// Gets or sets the value of <see cref="EditCommand" />.
        /// </summary>
        /// <value>
        /// The <see cref="EditCommand" />.
        /// </value>
        public DelegateCommand<UnitNoteViewModel> EditCommand
        {
            get { return _editCommand; }
            set { _editCommand = value; }
        }

        /// <summary>
        /// Gets or sets the value of <see cref="DeleteCommand" />.
        /// </summary>
        /// <value>
        /// The <see cref="DeleteCommand" />.
        /// </value>
        public DelegateCommand<UnitNoteViewModel> DeleteCommand
        {
            get { return _deleteCommand; }
            set { _deleteCommand = value; }
        }

        /// <summary>
        /// Gets or sets the value of <see cref="FinishCommand" />.
        /// </summary>
        /// <value>
        /// The <see cref="FinishCommand" />.
        /// </value>
        public DelegateCommand FinishCommand
        {
            get { return _finishCommand; }
            set { _finishCommand = value; }
        }

        /// <summary>
        /// Gets or sets the value of <see cref="CancelCommand" />.
        /// </summary>
        /// <value>
        /// The <see cref="CancelCommand" />.
        /// </value>
        public DelegateCommand CancelCommand
        {
            get { return _cancelCommand; }
            set { _cancelCommand = value; }
        }

        /// <summary>
        /// CanSendNote reads this, so sending is disabled whenever the unit is not editable.
        /// </summary>
        public bool CanEdit
        {
            get { return _unit.CanEdit; }
        }

        /// <summary>
        /// Any pending text is sent as a create or an update before Completed is raised; the
        /// outcome is handled in the callback given to UnitsModel.
        /// </summary>
        private void OnFinish()
        {
            if (CanSendNote())
            {
                SendNote();
            }

            if (Completed != null)
            {
                Completed(this, new DialogResultEventArgs(true));
            }
        }

        private bool CanFinish()
        {
            return true;
        }

        private void OnCancel()
        {
            if (Completed != null)
            {
                Completed(this, new DialogResultEventArgs(true));
            }
        }

        /// <summary>
        /// Setting this also swaps TextBorderBrush, so the text box border shows whether a note is
        /// being edited.
        /// </summary>
        public bool IsEditing
        {
            get { return _isEditing; }
            set
            {
                _isEditing = value;
                RaisePropertyChanged("IsEditing");
                TextBorderBrush = value ? SelectedBrush : NotSelectedBrush;
            }
        }

        /// <summary>
        /// The previous note's IsEditing is cleared before the field is replaced, so at most one
        /// note is marked as editing. Selecting a note copies its text into Text, while setting
        /// null leaves Text as it is. The setter calls EditCommand and DeleteCommand, so it must
        /// not run before the constructor creates them.
        /// </summary>
        public UnitNoteViewModel SelectedNote
        {
            get { return _selectedNote; }
            set
            {
                if (_selectedNote != null)
                {
                    _selectedNote.IsEditing = false;
                }

                _selectedNote = value;
                RaisePropertyChanged("SelectedNote");
                if (_selectedNote != null)
                {
                    _selectedNote.IsEditing = true;
                    Text = _selectedNote.Text;
                    IsEditing = true;
                }
                else
                {
                    IsEditing = false;
                }

                EditCommand.RaiseCanExecuteChanged();
                DeleteCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Resolves the account whose login is the encrypted current user name, via
        /// IScopesRepository, and caches it in _currentAccount. With no security provider, the
        /// getter returns null: DeleteNote then does nothing, and EditNote skips its ownership
        /// check.
        /// </summary>
        public AccountDto CurrentAccount
        {
            get
            {
                if (_currentAccount == null)
                {
                    var securityProvider = SecurityController.Instance.GetSecurityProvider();
                    if (securityProvider != null)
                    {
                        Task.Factory.StartNew(d =>
                        {
                            _currentAccount = RepositoryController.Instance.GetRepository<IScopesRepository>().GetAccountByLogin(securityProvider.Encrypt(ScoutServerConnection.Instance.CurrentUser));
                        }, CancellationToken.None);
                        _currentAccount = RepositoryController.Instance.GetRepository<IScopesRepository>().GetAccountByLogin(securityProvider.Encrypt(ScoutServerConnection.Instance.CurrentUser));
                    }
                }

                return _currentAccount;
            }
        }

        public Brush TextBorderBrush
        {
            get { return _textBorderBrush; }
            set
            {
                _textBorderBrush = value;
                RaisePropertyChanged("TextBorderBrush");
            }
        }

        /// <summary>
        /// A null value only marks the begin bound invalid. A later begin pushes the end bound to
        /// the same day.
        /// </summary>
        public DateTime? BeginDateTime
        {
            get { return _isBeginDateTimeValid ? _beginDateTime : (DateTime?)null; }
            set
            {
                _isBeginDateTimeValid = value.HasValue;
                if (value.HasValue)
                {
                    _beginDateTime = value.Value;
                    if (_endDateTime < _beginDateTime)
                    {
                        // The end bound takes the later of the two times of day. With end
                        // 2011-03-01 10:00, setting begin to 2011-03-05 14:00 gives end 2011-03-05
                        // 14:00, while begin 2011-03-05 08:00 gives end 2011-03-05 10:00.
                        TimeSpan end = _beginDateTime.TimeOfDay > _endDateTime.TimeOfDay ? _beginDateTime.TimeOfDay : _endDateTime.TimeOfDay;
                        // Goes through the EndDateTime setter so its notifications fire; the new
                        // end is never earlier than begin, so that setter does not call back here.
                        EndDateTime = _beginDateTime.Date.Add(end);
                    }
                }

                RaisePropertyChanged("BeginDateTime");
                RaisePropertyChanged("IsValid");
            }
        }

        /// <summary>
        /// Mirrors BeginDateTime: a null value only clears the flag, and an end earlier than begin
        /// pulls begin onto the end's day.
        /// </summary>
        public DateTime? EndDateTime
        {
            get { return _isEndDateTimeValid ? _endDateTime : (DateTime?)null; }
            set
            {
                _isEndDateTimeValid = value.HasValue;
                if (value.HasValue)
                {
                    _endDateTime = value.Value;
                    if (_beginDateTime > _endDateTime)
                    {
                        // The begin bound takes the earlier time of day. With begin 2011-03-05
                        // 14:00, setting end to 2011-03-02 09:00 gives begin 2011-03-02 09:00.
                        TimeSpan start = _beginDateTime.TimeOfDay < _endDateTime.TimeOfDay ? _beginDateTime.TimeOfDay : _endDateTime.TimeOfDay;
                        BeginDateTime = _endDateTime.Date.Add(start);
                    }
                }

                RaisePropertyChanged("EndDateTime");
                RaisePropertyChanged("IsValid");
            }
        }

        /// <summary>
        /// True only while both bounds are set; both date setters raise its change notification.
        /// </summary>
        public override bool IsValid
        {
            get { return _isBeginDateTimeValid && _isEndDateTimeValid; }
        }

        /// <summary>
        /// Errors from the base class come first; after that, a cleared bound reports the shared
        /// date-interval message under its own property name.
        /// </summary>
        public override string this[string columnName]
        {
            get
            {
                string result = base[columnName];
                if (!string.IsNullOrEmpty(result))
                {
                    return result;
                }

                if (columnName == "BeginDateTime" && !_isBeginDateTimeValid)
                {
                    return Scout.Infrastructure.Client.Properties.Resources.Validation_DateTimeIntervalError;
                }

                if (columnName == "EndDateTime" && !_isEndDateTimeValid)
                {
                    return Scout.Infrastructure.Client.Properties.Resources.Validation_DateTimeIntervalError;
                }

                return null;
            }
        }

        public DialogHeaderSettings HeaderSettings { get; private set; }

        public DialogFooterSettings FooterSettings { get; private set; }

        public string Text
        {
            get { return _text; }
            set
            {
                _text = value;
                RaisePropertyChanged("Text");
                SendCommand.RaiseCanExecuteChanged();
            }
        }

        public UnitNotesViewModel(IEnumerable<UnitNoteDto> unitNotes, UnitViewModel unit)
        {
            // Both bounds start as valid, and the setters below then assign real dates.
            _isBeginDateTimeValid = true;
            _isEndDateTimeValid = true;
            _unit = unit;
            // Delete and Edit commands are created first because the SelectedNote setter calls
            // RaiseCanExecuteChanged on them.
            DeleteCommand = new DelegateCommand<UnitNoteViewModel>(DeleteNote, CanDeleteNote);
            EditCommand = new DelegateCommand<UnitNoteViewModel>(EditNote, CanEditNote);
            UnitNotes = new ObservableCollection<UnitNoteViewModel>();
            // The handler is attached before the initial notes are added, so each Add moves the
            // view's current item to the last position.
            UnitNotes.CollectionChanged += UnitNotesCollectionChanged;
            UnitNotesView = new CollectionViewSource { Source = UnitNotes };
            // An ascending sort on DateTime puts the newest visible note last, which is where
            // MoveCurrentToLast lands.
            UnitNotesView.SortDescriptions.Add(new System.ComponentModel.SortDescription("DateTime", System.ComponentModel.ListSortDirection.Ascending));
            UnitNotesView.View.Filter = UnitNotesFilter;
            SearchCommand = new DelegateCommand(Search);
            SendCommand = new DelegateCommand(SendNote, CanSendNote);
            FinishCommand = new DelegateCommand(OnFinish, CanFinish);
            CancelCommand = new DelegateCommand(OnCancel);
            // The stored end is still DateTime.MinValue here, so this setter first moves end to
            // 2011-01-01 00:00; the next assignment replaces it with 23:59:59 of the current day.
            BeginDateTime = new DateTime(2011, 1, 1);
            DateTime now = DateTimeHelper.Now;
            EndDateTime = new DateTime(now.Year, now.Month, now.Day, 23, 59, 59);

            string header = string.Format(Scout.Explorer.Modules.OnlineData.Properties.Resources.UnitNotesView_Title, Scout.Explorer.Modules.OnlineData.Properties.Resources.UnitNotesView_Title, unit.Name);
            HeaderSettings = new DialogHeaderSettings(header);
            FooterSettings = new DialogFooterSettings(new[] { DialogButton.CreateOkButton(FinishCommand, false), DialogButton.CreateCancelButton(CancelCommand, false) });
            foreach (UnitNoteDto note in unitNotes)
            {
                var noteViewModel = new UnitNoteViewModel(note);
                UnitNotes.Add(noteViewModel);
            }

            // Sets the initial gray border; without this TextBorderBrush would stay null until the
            // first selection.
            IsEditing = false;
        }

        /// <summary>
        /// Keeps the newest note current after each addition, both during construction and when
        /// SendNote creates a note.
        /// </summary>
        private void UnitNotesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                UnitNotesView.View.MoveCurrentToLast();
            }
        }

        /// <summary>
        /// The comparisons on nullable bounds evaluate to false when either bound is null, so
        /// clearing a bound hides every note on the next refresh.
        /// </summary>
        private bool UnitNotesFilter(object item)
        {
            var unitViewModel = (UnitNoteViewModel)item;
            return (BeginDateTime <= unitViewModel.DateTime && unitViewModel.DateTime <= EndDateTime);
        }

        /// <summary>
        /// The filter is not re-evaluated when the bounds change; the list only updates when this
        /// refresh runs.
        /// </summary>
        private void Search()
        {
            UnitNotesView.View.Refresh();
        }

        /// <summary>
        /// Needs non-whitespace text and an editable unit; the Text setter raises CanExecuteChanged
        /// so the Send button follows typing.
        /// </summary>
        private bool CanSendNote()
        {
            return !string.IsNullOrWhiteSpace(Text) && CanEdit;
        }
        
        /// <summary>
        /// With no selected note a new note is created; otherwise the selected note is updated with
        /// the current text.
        /// </summary>
        private void SendNote()
        {
            if (SelectedNote == null)
            {
                var unitNote = new UnitNoteDto { Text = Text, UnitId = _unit.UnitId };
                UnitsModel.Instance.CreateUnitNote(unitNote, unit =>
                {
                    // A null result leaves the list and the typed text unchanged, so the user can
                    // retry.
                    if (unit == null)
                    {
                        return;
                    }

                    UnitNotes.Add(new UnitNoteViewModel(unit));
                    UnitNotesView.View.MoveCurrentToLast();
                    Text = string.Empty;
                });
            }
            else
            {
                // The text is applied to the note before the server call and restored from oldText
                // if the update callback receives null.
                var oldText = SelectedNote.Text;
                SelectedNote.Text = Text;
                UnitsModel.Instance.UpdateUnitNote(SelectedNote.UnitNote, unitNote =>
                {
                    if (unitNote == null)
                    {
                        SelectedNote.Text = oldText;
                        // On failure the selection is cleared but the Text box keeps the edited
                        // text.
                        SelectedNote = null;
                        return;
                    }

                    Text = string.Empty;
                    // Clearing the selection after a successful update switches the next send back
                    // to creating a note.
                    SelectedNote = null;
                });
            }
        }

        private bool CanDeleteNote(UnitNoteViewModel unit)
        {
            return true;
        }

        /// <summary>
        /// The selection is cleared first, so any edit in progress is abandoned. Deleting requires
        /// a known account that owns the note; a different owner gets an alert, and an unknown
        /// account means nothing happens.
        /// </summary>
        private void DeleteNote(UnitNoteViewModel unit)
        {
            SelectedNote = null;
            if (CurrentAccount != null)
            {
                if (unit.UnitNote.AccountId != CurrentAccount.AccountId)
                {
                    DialogHelper.ShowAlertMessage(Scout.Explorer.Modules.OnlineData.Properties.Resources.UnitNotesViewModel_CantRemoveCommentAlert);
                    return;
                }

                UnitsModel.Instance.DeleteUnitNote(unit.UnitNote, response =>
                {
                    // The note is removed only when the response exists and its Result is true;
                    // otherwise the list is left as it was.
                    if (response != null && response.Result)
                    {
                        UnitNotes.Remove(unit);
                        // MoveCurrentToLast is only called when the view still has items after the
                        // removal.
                        if (!UnitNotesView.View.IsEmpty)
                        {
                            UnitNotesView.View.MoveCurrentToLast();
                        }

                        Text = string.Empty;
                    }
                });
            }
        }

        private bool CanEditNote(UnitNoteViewModel unit)
        {
            return true;
        }

        /// <summary>
        /// A null argument is ignored. A note owned by another account is refused with an alert,
        /// but when the current account cannot be resolved the note is selected without the check.
        /// </summary>
        private void EditNote(UnitNoteViewModel unit)
        {
            if (unit == null)
            {
                return;
            }

            if (CurrentAccount != null && unit.UnitNote.AccountId != CurrentAccount.AccountId)
            {
                DialogHelper.ShowAlertMessage(Scout.Explorer.Modules.OnlineData.Properties.Resources.UnitNotesViewModel_CantEditCommentAlert);
                return;
            }

            SelectedNote = unit;
        }
    }
}
