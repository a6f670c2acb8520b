/*
 * Code-behind for the journal grid. A double-click on a cell opens the details of that cell's row
 * through the view model. Assigning the view model gives it a delegate that returns a live wrapper
 * over the grid's Items. Each enumeration therefore reads what the grid holds at that moment, and
 * any entry that is not a journal row comes out as null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace Scout.Plugins.Notifications.Client.Studio.Module.Journal
{
    public partial class NotificationJournalView : UserControl
    {
        private readonly VisualItemEnumerable _visualItems;

        public NotificationJournalView()
        {
            InitializeComponent();

            // The handler is attached only when the grid exposes the double-click routed event.
            if (GridViewCellBase.CellDoubleClickEvent != null)
            {
                GridView?.AddHandler(GridViewCellBase.CellDoubleClickEvent, new EventHandler<Telerik.Windows.RadRoutedEventArgs>(OnDoubleClick));
            }

            // Created once and reused; it holds the grid, not a copy of its rows.
            _visualItems = new VisualItemEnumerable(GridView);
        }

        internal NotificationJournalViewModel ViewModel
        {
            get => DataContext as NotificationJournalViewModel;
            set
            {
                DataContext = value;

                if (value != null)
                {
                    // Lets the view model reach the grid's items without referencing the view's
                    // types.
                    value.VisualNotifications = () => _visualItems;
                }
            }
        }

        private void OnDoubleClick(Object sender, Telerik.Windows.RadRoutedEventArgs e)
        {
            // Clicks that do not come from a cell bound to a journal row are ignored.
            var columnCell = (e?.OriginalSource as GridViewCell);
            var notification = columnCell?.DataContext as NotificationJournalItemViewModel;
            if(notification is null)
            {
                return;
            }

            ViewModel?.ShowNotificationDetails(notification);
        }

        /// <summary>
        /// Each GetEnumerator call starts a fresh pass over the grid's Items.
        /// </summary>
        private class VisualItemEnumerable : IEnumerable<NotificationJournalItemViewModel>
        {
            private readonly Telerik.Windows.Controls.RadGridView _gridView;

            public VisualItemEnumerable(Telerik.Windows.Controls.RadGridView gridView)
            {
                _gridView = gridView;
            }

            public IEnumerator<NotificationJournalItemViewModel> GetEnumerator()
            {
                return new VisualItemEnumerator(_gridView.Items.GetEnumerator());
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return new VisualItemEnumerator(_gridView.Items.GetEnumerator());
            }
        }

        private class VisualItemEnumerator : IEnumerator<NotificationJournalItemViewModel>
        {
            private readonly IEnumerator _enumerator;

            public VisualItemEnumerator(IEnumerator enumerator)
            {
                _enumerator = enumerator;
            }

            public void Dispose()
            {
            }

            public Boolean MoveNext()
            {
                return _enumerator.MoveNext();
            }

            public void Reset()
            {
                _enumerator.Reset();
            }

            /// <summary>
            /// The cast yields null for entries that are not journal rows; consumers skip those
            /// nulls.
            /// </summary>
            public NotificationJournalItemViewModel Current => _enumerator.Current as NotificationJournalItemViewModel;

            Object IEnumerator.Current => Current;
        }
    }
}
