/*
 * Code-behind for the unit notes dialog. It supplies dialog settings that hide the Scout line.
 * Assigning Model makes the view model the DataContext and subscribes to its scroll request, which
 * scrolls the notes list box to its last item.
 */
namespace Scout.Plugins.Core.Client.Manager.Units.UnitNotes
{
    using System;
    using System.Windows.Controls;

    using Scout.Infrastructure.Client.Dialog;

    public partial class UnitNotesView : IDialogView
    {
        private readonly DialogViewSetttings viewSettings;

        public UnitNotesView()
        {
            InitializeComponent();

            viewSettings = new DialogViewSetttings { IsScoutLineVisible = false };
        }

        public UnitNotesViewModel Model
        {
            get
            {
                return DataContext as UnitNotesViewModel;
            }

            set
            {
                DataContext = value;
                value.ScrollToTheEndRequested += this.OnScrollToTheEndRequested;
            }
        }

        public DialogViewSetttings ViewSettings
        {
            get
            {
                return viewSettings;
            }
        }

        /// <summary>
        /// Returns early on an empty list, because Count - 1 would be -1 there; otherwise the last
        /// item in the list box's current order is scrolled into view.
        /// </summary>
        private void OnScrollToTheEndRequested( object sender, EventArgs e )
        {
            var items = UnitNotesListBox.Items;
            if( items.Count == 0 ) return;

            UnitNotesListBox.ScrollIntoView( items[items.Count - 1] );
        }
    }
}
