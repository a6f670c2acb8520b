/*
 * Hosts a Telerik grid of journal rows and connects it to its view model in two ways.
 * Double-clicking a cell opens the details of the row under that cell. When a view model is
 * assigned, it receives a delegate that returns a live view of the grid's items. Each enumeration
 * of that view walks the grid's Items collection again, so the view model sees whatever the grid
 * holds at that moment rather than a copy taken earlier.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace Scout.Plugins.Notifications.Client.Studio.Module.Journal
{
    public partial class NotificationJournalUnitView : UserControl
    {
        public NotificationJournalUnitView()
        {
            InitializeComponent();
            // The handler is attached only when the grid exists, because the grid is reached
            // through a null-conditional call.
            if(GridViewCell.CellDoubleClickEvent != null)
                GridView?.AddHandler(GridViewCell.CellDoubleClickEvent, new EventHandler<RadRoutedEventArgs>(OnDoubleClick));

            // The wrapper is created after InitializeComponent, so it captures the grid built from
            // the markup.
            _visualItems = new VisualItemEnumerable(GridView);
        }

        private readonly VisualItemEnumerable _visualItems;

        internal NotificationJournalUnitViewModel ViewModel
        {
            get { return DataContext as NotificationJournalUnitViewModel; }
            set
            {
                // The delegate always returns the same wrapper, but each enumeration of that
                // wrapper starts a new pass over the grid.
                DataContext = value;
                if(value != null)
                    value.VisualNotifications = () => _visualItems;
            }
        }

        private void OnDoubleClick(object sender, RadRoutedEventArgs e)
        {
            // A double-click on anything other than a cell bound to a journal item, such as a
            // header cell, yields null and is ignored.
            var item = ((e as RoutedEventArgs)?.OriginalSource as GridViewCell)?.DataContext as NotificationJournalItemViewModel;
            if (item == null)
                return;

            ViewModel?.ShowNotificationDetails(item);
        }

        /// <summary>
        /// Stores only the grid reference and copies nothing, so every GetEnumerator call reads the
        /// grid's current Items collection.
        /// </summary>
        private class VisualItemEnumerable : IEnumerable<NotificationJournalItemViewModel>
        {
            private readonly RadGridView _gridView;
        
            public VisualItemEnumerable(RadGridView gridView)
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

            #region Implementation of IDisposable

            /// <summary>
            /// The enumerator owns no resources of its own.
            /// </summary>
            public void Dispose()
            {
                
            }

            #endregion

            #region Implementation of IEnumerator

            public bool MoveNext()
            {
                return _enumerator.MoveNext();
            }

            public void Reset()
            {
                _enumerator.Reset();
            }

            public NotificationJournalItemViewModel Current
            {
                // An element that is not a journal item comes back as null rather than being
                // skipped, so consumers must handle null entries.
                get { return _enumerator.Current as NotificationJournalItemViewModel; }
            }

            object IEnumerator.Current
            {
                get { return Current; }
            }

            #endregion
        }
    }
}
