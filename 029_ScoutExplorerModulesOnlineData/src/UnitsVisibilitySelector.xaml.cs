/*
 * Provides a control that places itself on the map toolbar. Control returns the instance itself,
 * and Order is fixed at 5. Model is a typed view over DataContext, so setting either one changes
 * both.
 */
using Scout.Infrastructure;
using Scout.Plugins.Map.Client;
using Scout.Plugins.Map.Client.MapToolbar;
using System.Windows;
using System.Windows.Controls;

namespace Scout.Explorer.Modules.OnlineData
{
    /// <summary>
    /// Interaction logic for UnitsVisibilitySelector.xaml
    /// </summary>
    public partial class UnitsVisibilitySelector : UserControl, IMapToolbarItem
    {
        public UnitsVisibilitySelector()
        {
            InitializeComponent();
        }

        public OnlineDataViewModel Model
        {
            // Returns null when DataContext is unset or is not an OnlineDataViewModel.
            get { return this.DataContext as OnlineDataViewModel; }
            set { this.DataContext = value; }
        }

        #region IMapToolbarItem

        public FrameworkElement Control
        {
            get
            {
                return this;
            }
        }

        public int Order
        {
            get
            {
                return 5;
            }
        }
        #endregion
    }
}
