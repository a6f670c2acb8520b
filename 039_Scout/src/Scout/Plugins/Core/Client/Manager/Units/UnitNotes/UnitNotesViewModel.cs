/*
 * Drives the notes dialog for one unit. Notes are held in an observable collection and shown
 * through a CollectionViewSource that sorts them by timestamp, oldest first, and hides those
 * outside the Begin/End range; Search reapplies that filter. Send passes the typed text to
 * UnitsModel, and its callback adds the returned note, refreshes the view, clears the text and
 * asks the view to scroll to the end. Finish raises Completed with a null result through the
 * dialog's single OK button.
 */
namespace Scout.Plugins.Core.Client.Manager.Units.UnitNotes
{
    using System;
    using System.Windows;
    using System.Windows.Data;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using Scout.Infrastructure.Client;
    using Scout.Infrastructure.Client.Commands;
    using Scout.Infrastructure.Client.Dialog;

    using Scout.Plugins.Core.Client.DateHelpers;
    using Scout.Plugins.Core.Client.Manager.Properties;
    using Scout.Plugins.Core.Client.Units;
    using Scout.Plugins.Core.UnitNotes;

    public class UnitNotesViewModel : ViewModelBase, IDialog
    {
        private readonly int unitId;

        public event EventHandler ScrollToTheEndRequested;

        public ObservableCollection<UnitNoteViewModel> UnitNotes { get; set; }
        public CollectionViewSource UnitNotesView { get; set; }

        public DelegateCommand SearchCommand { get; set; }
        public DelegateCommand SendCommand { get; set; }
        public DelegateCommand FinishCommand { get; set; }

        private void OnFinishCommand()
        {
            var handler = this.Completed;
            if( handler != null )
            {
                handler( this, new DialogResultEventArgs( null ) );
            }
        }

        private UnitNoteViewModel selectedNote;

        public UnitNotesViewModel(int unitId, string unitName)
        {
            this.unitId = unitId;

            this.UnitNotes = new ObservableCollection<UnitNoteViewModel>();
            this.UnitNotesView = new CollectionViewSource { Source = this.UnitNotes };
            // The sort path goes through each item's UnitNote property, so every item in the
            // collection must be a UnitNoteViewModel.
            this.UnitNotesView.SortDescriptions.Add( new SortDescription( "UnitNote.TimeStampUtc", ListSortDirection.Ascending ) );
            // The filter is set on View after Source is assigned, since View is built from the
            // source.
            this.UnitNotesView.View.Filter = this.ApplyFilter;

            this.SearchCommand = new DelegateCommand( this.OnSearchCommand );
            this.SendCommand = new DelegateCommand( this.OnSendCommand, this.OnSendCanExecute );
            this.FinishCommand = new DelegateCommand( this.OnFinishCommand);

            // The default range runs from midnight on the first of the current month to 23:59:59
            // today; e.g. on day 15 it covers day 1 00:00:00 through day 15 23:59:59.
            var now = DateTimeHelper.Now;
            this.BeginDateTime = new DateTime( now.Year, now.Month, 1 );
            this.EndDateTime = new DateTime( now.Year, now.Month, now.Day, 23, 59, 59 );
            
            var finishButton = DialogButton.CreateOkButton(FinishCommand, false);
            var finishButtonList = new[] { finishButton };

            var caption = string.Format( Resources.UnitNotesView_Title, Resources.UnitNotesView_Title, unitName );

            this.headerSettings = new DialogHeaderSettings( caption );
            this.footerSettings = new DialogFooterSettings( finishButtonList );

        }
        public UnitNoteViewModel SelectedNote
        {
            get
            {
                return this.selectedNote;
            }
            set
            {
                this.selectedNote = value;
                this.RaisePropertyChanged( "SelectedNote" );
            }
        }

        private DateTime beginDateTime;

        public DateTime BeginDateTime
        {
            get
            {
                return this.beginDateTime;
            }
            set
            {
                this.beginDateTime = value;
                this.RaisePropertyChanged( "BeginDateTime" );
            }
        }

        private DateTime utcEndDateTime;

        public DateTime EndDateTime
        {
            get
            {
                return this.utcEndDateTime;
            }
            set
            {
                this.utcEndDateTime = value;
                this.RaisePropertyChanged( "EndDateTime" );
            }
        }

        private string text;

        public string Text
        {
            get
            {
                return this.text;
            }
            set
            {
                this.text = value;
                this.RaisePropertyChanged( "Text" );
                // Send is enabled only while Text is not blank, so its CanExecute is re-queried on
                // every text change.
                this.SendCommand.RaiseCanExecuteChanged();
            }
        }

        private void OnSendCommand()
        {
            var note = new UnitNoteDto { Text = this.Text, UnitId = this.unitId };
            UnitsModel.Instance.CreateUnitNote( note, this.OnCreateUnitNoteCompleted );
        }

        public void ScrollToTheEnd()
        {
            var handler = this.ScrollToTheEndRequested;
            if( handler != null )
            {
                handler( this, EventArgs.Empty );
            }
        }
        public void Refresh()
        {
            // Raises change notifications only; unlike Search, it does not rerun the date filter
            // on the view.
            this.RaisePropertyChanged( "UnitNotes" );
            this.RaisePropertyChanged( "UnitNotesView" );
        }
        /// <summary>
        /// Validation indexer that reports no error for any property.
        /// </summary>
        public override string this[string columnName]
        {
            get
            {
                return string.Empty;
            }
        }

        public event EventHandler<DialogResultEventArgs> Completed;

        private readonly DialogHeaderSettings headerSettings;
        private readonly DialogFooterSettings footerSettings;

        public DialogHeaderSettings HeaderSettings { get { return this.headerSettings; } }
        public DialogFooterSettings FooterSettings { get { return this.footerSettings; } }

        private bool ApplyFilter( object item )
        {
            var unitNoteViewModel = item as UnitNoteViewModel;
            var unitViewModel = unitNoteViewModel;

            // A note is kept when Begin <= timestamp <= End, with both bounds inclusive. Changing
            // the dates alone does not re-filter; the new range applies once the view is
            // refreshed, e.g. by Search.
            return !(this.BeginDateTime > unitViewModel.UnitNote.TimeStampUtc || unitViewModel.UnitNote.TimeStampUtc > this.EndDateTime);
        }

        private void OnSearchCommand()
        {
            this.UnitNotesView.View.Refresh();
        }

        private bool OnSendCanExecute()
        {
            return !String.IsNullOrWhiteSpace( this.Text );
        }

        private void OnCreateUnitNoteCompleted( UnitNoteDto note )
        {
            // A null result leaves the list and the typed text unchanged, so the user can send
            // again.
            if( note == null ) return;

            this.UnitNotes.Add( new UnitNoteViewModel( note ) );
            // Refreshing reapplies sort and filter, so a new note whose timestamp falls outside
            // the date range is stored but stays hidden.
            this.UnitNotesView.View.Refresh();
            this.Text = String.Empty;

            // Scrolling runs after the refresh, so the list box's last item reflects the new sort
            // and filter.
            this.ScrollToTheEnd();
        }
   
    }
}
