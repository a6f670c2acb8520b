/*
 * Code-behind for a WPF user control whose view model is stored in its DataContext. Once the
 * control has loaded, keyboard focus moves to the next element in tab order. When an element
 * raises the checked event, the tab item bound to that element becomes the selected page of the
 * view model's tab control.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.FuelLevel.ExpertMode
{
    /// <summary>
    /// Interaction logic for FuelAlgorithmExpertModeSettingsView.xaml
    /// </summary>
    public partial class FuelAlgorithmExpertModeSettingsView : UserControl
    {
        public FuelAlgorithmExpertModeSettingsView()
        {
            InitializeComponent();

            // Focus is moved in Loaded rather than in the constructor, because traversal needs the
            // loaded visual tree.
            Loaded += delegate
            {
                MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            };
        }

        internal FuelAlgorithmExpertModeSettingsViewModel ViewModel
        {
            get
            {
                // The "as" cast returns null when DataContext is unset or of another type, and the
                // TabControlViewModel getter passes that null on.
                return DataContext as FuelAlgorithmExpertModeSettingsViewModel;
            }

            set
            {
                DataContext = value;
            }
        }

        private Tabs.TabControlViewModel TabControlViewModel
        {
            get
            {
                var viewModel = ViewModel;
                if (viewModel == null)
                {
                    return null;
                }
                return viewModel.TabControlViewModel;
            }
        }

        /// <summary>
        /// Each guard returns silently, so a missing view model, sender or tab item leaves the
        /// selected page unchanged.
        /// </summary>
        private void OnChecked(object sender, RoutedEventArgs e)
        {
            if (TabControlViewModel == null)
            {
                return;
            }

            var senderControl = sender as FrameworkElement;
            if (senderControl == null)
            {
                return;
            }

            var tabItemViewModel = senderControl.DataContext as Tabs.TabItemViewModel;
            if (tabItemViewModel == null)
            {
                return;
            }

            TabControlViewModel.SelectedPage = tabItemViewModel;
        }
    }
}
