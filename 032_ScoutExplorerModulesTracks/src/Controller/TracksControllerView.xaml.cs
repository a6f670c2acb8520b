/*
 * Code-behind for the track list panel that gives every second item view an alternating look. Item
 * views register themselves as they load and drop out as they unload. After each change the whole
 * list is renumbered by position, so the stripes stay in sequence.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Scout.Explorer.Modules.Tracks.Controller
{
    /// <summary>
    /// Interaction logic for TracksControllerView.xaml
    /// </summary>
    public partial class TracksControllerView
    {
        /// <summary>
        /// Item views in load order; the position in this list, not in the bound collection,
        /// decides the stripe.
        /// </summary>
        private readonly List<TracksControllerItemView> _trackViews;

        #region Constructor

        public TracksControllerView()
        {
            _trackViews = new List<TracksControllerItemView>();

            InitializeComponent();
        }

        #endregion

        #region Properties

        public TracksControllerViewModel Model
        {
            get { return DataContext as TracksControllerViewModel; }
            set { DataContext = value; }
        }

        #endregion

        #region Methods

        private void RefreshAlternating()
        {
            for (Int32 i = 0; i < _trackViews.Count; ++i)
            {
                // Odd positions alternate: with three loaded views, indices 0, 1 and 2 get false,
                // true and false.
                _trackViews[i].IsAlternated = (i % 2 == 1);
            }
        }

        #endregion

        #region Event handlers

        private void TracksControllerItemViewLoaded(Object sender, RoutedEventArgs e)
        {
            var trackView = sender as TracksControllerItemView;
            if (trackView == null)
            {
                return;
            }

            // The Contains check keeps a view that loads twice from taking two slots.
            if (!_trackViews.Contains(trackView))
            {
                _trackViews.Add(trackView);
            }

            RefreshAlternating();
        }
        
        private void TracksControllerItemViewUnloaded(Object sender, RoutedEventArgs e)
        {
            var trackView = sender as TracksControllerItemView;
            if (trackView == null)
            {
                return;
            }

            if (_trackViews.Contains(trackView))
            {
                // After a removal, the later views shift down one place, so the full pass below
                // flips their stripes.
                _trackViews.Remove(trackView);
            }

            RefreshAlternating();
        }

        #endregion
    }
}
