/*
 * Code-behind for the unit notes view. Pressing Enter in the note box runs the view model's send
 * command when the command allows it. Assigning Model sets the DataContext and ties the list to
 * the notes collection view, so the list scrolls to whichever note becomes current.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Scout.Explorer.Modules.OnlineData.UnitNotes
{
    /// <summary>
    /// Interaction logic for UnitNotesView.xaml
    /// </summary>
    public partial class UnitNotesView : UserControl
    {
        /// <summary>
        /// UnitNotesView.
        /// </summary>
        public UnitNotesView()
        {
            InitializeComponent();

            NoteTextTextBox.KeyUp += (s, e) =>
                                         {
                                             // The check for a null Model keeps Enter from doing
                                             // anything before a view model has been assigned.
                                             if (e.Key == Key.Return && Model != null && Model.SendCommand.CanExecute())
                                                 Model.SendCommand.Execute();
                                         };

        }

        /// <summary>
        /// UnitNotesViewModel.
        /// </summary>
        public UnitNotesViewModel Model
        {
            get { return DataContext as UnitNotesViewModel; }
            set
            {
                DataContext = value;

                var viewSource = Model.UnitNotesView.View;

                // If no note is current, the last one is made current, so the list starts scrolled
                // to its end.
                if (viewSource.CurrentItem == null)
                {
                    viewSource.MoveCurrentToLast();
                }

                UnitNotesListBox.ScrollIntoView(viewSource.CurrentItem);

                // Whenever the current note changes, the list scrolls to it and focus returns to
                // the text box, ready for the next note.
                viewSource.CurrentChanged += (s, e) =>
                                                 {
                                                     UnitNotesListBox.ScrollIntoView(viewSource.CurrentItem);
                                                     NoteTextTextBox.Focus();
                                                 };
            }
        }
    }
}
