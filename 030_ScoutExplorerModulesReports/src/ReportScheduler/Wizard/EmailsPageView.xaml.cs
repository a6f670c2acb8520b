/*
 * Code-behind of the emails wizard page that stripes item borders with alternating backgrounds and
 * lets the Return key run the view model's add commands. Borders register themselves through the
 * Loaded and Unloaded handlers, and every change repaints the whole list so the colours keep
 * alternating after items are added or removed.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Scout.Explorer.Modules.Reports.ReportScheduler.Wizard
{
    public partial class EmailsPageView : UserControl
    {
        /// <summary>
        /// Holds the borders in load order; a border's index in this list, not its place on screen,
        /// decides its stripe.
        /// </summary>
        private readonly List<Border> _controllerItems;

        public EmailsPageViewModel ViewModel
        {
            get { return DataContext as EmailsPageViewModel; }
            set { DataContext = value; }
        }

        public EmailsPageView()
        {
            _controllerItems = new List<Border>();
            InitializeComponent();
        }

        private void RefreshBackgroundColors()
        {
            for (int i = 0; i < _controllerItems.Count; i++)
            {
                var item = _controllerItems[i];
                // Even indexes get white and odd ones light gray; for example, index 0 is white, 1
                // gray and 2 white.
                if (i % 2 == 0)
                {
                    item.Background = new SolidColorBrush(Colors.White);
                }
                else
                {
                    item.Background = new SolidColorBrush(Color.FromArgb(0xFF, 0xF5, 0xF5, 0xF5));
                }
            }
        }

        private void ItemLoaded(object sender, RoutedEventArgs e)
        {
            var item = sender as Border;
            if (item == null)
            {
                return;
            }

            _controllerItems.Add(item);
            RefreshBackgroundColors();
        }

        private void ItemUnloaded(object sender, RoutedEventArgs e)
        {
            var item = sender as Border;
            if (item == null)
            {
                return;
            }

            // Removing a border shifts later indexes down by one, so every following stripe flips
            // on the repaint.
            _controllerItems.Remove(item);
            RefreshBackgroundColors();
        }

        private void OnEmailTextKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                if (ViewModel == null)
                {
                    return;
                }
                // CanExecute is checked first, so Return does nothing when the add command is
                // unavailable.
                if (ViewModel.AddCommand.CanExecute())
                {
                    ViewModel.AddCommand.Execute();
                }
            }
        }

        private void OnHiddenCopyTextKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                if (ViewModel == null)
                {
                    return;
                }
                // Same Return handling as the main email box, but it runs the command that adds a
                // hidden copy recipient.
                if (ViewModel.AddCopyCommand.CanExecute())
                {
                    ViewModel.AddCopyCommand.Execute();
                }
            }
        }
    }
}
