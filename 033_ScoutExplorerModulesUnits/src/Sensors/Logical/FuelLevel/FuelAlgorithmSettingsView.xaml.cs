/*
 * Shows a help text for whichever input field in the upper grid has focus: the constructor hooks
 * focus events on masked text boxes and combo boxes there, and the handler copies that control's
 * Tag into the tooltip text block.
 */
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.FuelLevel
{
    public partial class FuelAlgorithmSettingsView : UserControl
    {
        /// <summary>
        /// Typed view of DataContext; the getter returns null when DataContext holds another type.
        /// </summary>
        public FuelAlgorithmSettingsViewModel Model
        {
            get
            {
                return DataContext as FuelAlgorithmSettingsViewModel;
            }

            set
            {
                DataContext = value;
            }
        }

        public FuelAlgorithmSettingsView()
        {
            InitializeComponent();

            // Runs after InitializeComponent so UpperGrid exists; only direct children are wired,
            // so controls nested in inner panels get no handler.
            foreach (var child in UpperGrid.Children)
            {
                if (child is RadMaskedTextBox)
                {
                    (child as RadMaskedTextBox).GotFocus += ControlGotFocus;
                    continue;
                }

                if (child is RadComboBox)
                {
                    (child as RadComboBox).GotFocus += ControlGotFocus;
                    continue;
                }
            }
        }

        private void ControlGotFocus(object sender, RoutedEventArgs e)
        {
            var box = sender as FrameworkElement;
            if (box != null)
            {
                // A null Tag clears the text; a non-string Tag makes this cast throw.
                ToolTipTextBlock.Text = (string)box.Tag;
            }
        }
    }
}
