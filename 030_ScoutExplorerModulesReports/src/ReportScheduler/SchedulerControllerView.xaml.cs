/*
 * Code-behind for a WPF user control that stripes scheduler item borders with alternating
 * background colours. The ItemLoaded and ItemUnloaded handlers add or remove the sending Border in
 * a shared list, and after each change every tracked border is recoloured by its list position.
 * Model is just the control's DataContext cast to the view model, so it returns null when another
 * type is set. TryFindResource looks up a key along the logical parent chain and falls back to
 * application resources.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Scout.Explorer.Modules.Reports.ReportScheduler
{
    /// <summary>
    /// Interaction logic for SchedulerControllerView.xaml
    /// </summary>
    public partial class SchedulerControllerView : UserControl
    {
        /// <summary>
        /// Borders in the order their Loaded handlers ran; this order decides each stripe colour.
        /// </summary>
        private readonly List<Border> _controllerItems;


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public SchedulerControllerView()
        {
            this._controllerItems = new List<Border>();
            this.InitializeComponent();
        }

        public SchedulerControllerViewModel Model
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
get { return DataContext as SchedulerControllerViewModel; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
set { DataContext = value; }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
private void RefreshBackgroundColors()
        {
            for (int i = 0; i < this._controllerItems.Count; i++)
            {
                var item = this._controllerItems[i];

                // With three borders, indices 0 and 2 are white and index 1 is light grey;
                // removing index 1 makes the former index 2 grey, so all later items are
                // recoloured.
                if (i%2 == 0)
                {
                    item.Background = new SolidColorBrush(Colors.White);
                }
                else
                {
                    item.Background = new SolidColorBrush(Color.FromArgb(255, 245, 245, 245));
                }
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
private void ItemLoaded(object sender, RoutedEventArgs e)
        {
            var border = sender as Border;

            // Senders that are not a Border are ignored, so the list only ever holds borders.
            if (border == null)
                return;

            this._controllerItems.Add(border);
            this.RefreshBackgroundColors();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
private void ItemUnloaded(object sender, RoutedEventArgs e)
        {
            var border = sender as Border;

            if (border == null)
                return;

            // List.Remove drops only the first matching reference; a border added twice would stay
            // listed once.
            this._controllerItems.Remove(border);
            this.RefreshBackgroundColors();
        }

        /// <summary>
        /// Gets resources from parent contorls
        /// </summary>
        /// <param name="element"></param>
        /// <param name="resourceKey"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public static object TryFindResource(FrameworkElement element, object resourceKey)
        {
            // Checks each element's own Resources and climbs through Parent; the first non-null
            // value wins, so a nearer element shadows an ancestor's entry for the same key.
            for (FrameworkElement current = element; current != null; current = current.Parent as FrameworkElement)
            {
                object resource = current.Resources[resourceKey];
                if (resource != null)
                {
                    return resource;
                }
            }

            // The above loop won't work for elements in pop-ups, since popups do not have a parent set.
            // Fallback to the App's resources.
            return Application.Current.Resources[resourceKey];
        }
    }
}
