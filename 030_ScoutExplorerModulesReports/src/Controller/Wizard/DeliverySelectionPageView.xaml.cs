/*
 * Code-behind for a wizard page with two jobs: a Return-key handler runs the view model's
 * add-email command, and the Loaded and Unloaded handlers of Border items keep a list of those
 * items and restripe every one of them. Each restripe sets white and light grey backgrounds
 * alternately, so the rows stay striped as items come and go.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Scout.Explorer.Modules.Reports.Controller.Wizard
{
    public partial class DeliverySelectionPageView : UserControl
    {
        /// <summary>
        /// Borders currently loaded, in load order; an item's position here decides its stripe
        /// colour.
        /// </summary>
        private readonly List<Border> _controllerItems;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DeliverySelectionPageView()
        {
            // Created before InitializeComponent so the list exists before any item handler can
            // run.
            _controllerItems = new List<Border>();
            InitializeComponent();
        }

        /// <summary>
        /// Wraps DataContext; the getter yields null when DataContext is not this view model type.
        /// </summary>
        public DeliverySelectionPageViewModel ViewModel
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => DataContext as DeliverySelectionPageViewModel;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => DataContext = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnEmailTextKeyDown(object sender, KeyEventArgs e)
        {
            // Only Return acts, and nothing happens with no view model or when the command refuses
            // CanExecute.
            if (e.Key == Key.Return && ViewModel != null && ViewModel.AddEmailCommand.CanExecute())
            {
                ViewModel.AddEmailCommand.Execute();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RefreshBackgroundColors()
        {
            for (var i = 0; i < _controllerItems.Count; i++)
            {
                var border = _controllerItems[i];
                
                // Even positions get white and odd ones light grey, so three items read white,
                // grey, white.
                if (i % 2 == 0)
                {
                    border.Background = new SolidColorBrush(Colors.White);
                }
                else
                {
                    border.Background = new SolidColorBrush(Color.FromArgb(0xff, 0xf5, 0xf5, 0xf5));
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ItemLoaded(object sender, RoutedEventArgs e)
        {
            // Senders that are not Borders are ignored.
            if(!(sender is Border border))
            {
                return;
            }
            
             _controllerItems.Add(border);
             RefreshBackgroundColors();
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ItemUnloaded(object sender, RoutedEventArgs e)
        {
            if(!(sender is Border border))
            {
                return;
            }
            
             // Removes the first matching reference and does nothing if it is absent; all items
             // are then restriped, so those after a removed row swap colours.
             _controllerItems.Remove(border);
             RefreshBackgroundColors();
        }
    }
}
