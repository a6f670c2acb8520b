/*
 * Code-behind for one search result row. A left click runs the view model's select command, and a
 * double click also runs its double-select command.
 */
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using System.Windows.Input;

namespace Scout.Explorer.Modules.Map.GeocodingSearch
{
    /// <summary>
    /// Interakční logika pro GeocodingSearchResultItemView.xaml
    /// </summary>
    public partial class GeocodingSearchResultItemView : UserControl
    {
        #region Constructors and Destructors

        [MethodImpl(MethodImplOptions.NoInlining)]
        public GeocodingSearchResultItemView()
        {
            InitializeComponent();
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Typed access to DataContext. The getter returns null when the context is not a
        /// GeocodingSearchResultItemViewModel, and the setter replaces DataContext outright.
        /// </summary>
        public GeocodingSearchResultItemViewModel ViewModel
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return DataContext as GeocodingSearchResultItemViewModel; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { DataContext = value; }
        }

        #endregion

        #region Private Methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GeocodingSearchResult_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ViewModel?.SelectResultCommand.Execute();
            // WPF raises this handler once with ClickCount 1 and again with ClickCount 2 during a
            // double click, so the select command runs on both clicks before the double-select
            // command runs.
            if (e?.ClickCount == 2)
            {
                ViewModel.DoubleSelectResultCommand.Execute();
            }
        }

        #endregion
    }
}
