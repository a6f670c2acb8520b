/*
 * Code-behind for a wizard settings page that exposes its DataContext as a typed view model. It
 * keeps the scroller at the bottom while the columns expander is open and resizing, and rebinds
 * the templates combo box after a button click.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Scout.Explorer.Modules.Reports.ColumnsEditor;
using Stimulsoft.Report;
using Telerik.Windows.Controls;
using Expander = Telerik.Windows.Controls.RadExpander;

namespace Scout.Explorer.Modules.Reports.Controller.Wizard
{
    /// <summary>
    /// Interaction logic for ReportSettingsPageView.xaml
    /// </summary>
    public partial class ReportSettingsPageView
    {
        public ReportSettingsPageView()
        {
            InitializeComponent();
        }


        public ReportSettingsPageViewModel Model
        {
            // Yields null when DataContext is unset or holds another type.
            get { return DataContext as ReportSettingsPageViewModel; }
            set { DataContext = value; }
        }


        private void ColumnsExpander_OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (ColumnsExpander.IsExpanded)
            {
                // The offset is clamped to the scrollable extent, so this scrolls to the bottom.
                ContentScroller.ScrollToVerticalOffset(Double.MaxValue);
            }
        }


        private void RadButton_Click(object sender, RoutedEventArgs e)
        {
            // BeginInvoke queues the rebind to run after the click handler returns.
            Dispatcher.BeginInvoke(new System.Action(() =>
                {
                    // Clearing first forces the bindings to re-evaluate, since assigning the same
                    // Model again would not change DataContext.
                    TemplatesComboBox.DataContext = null;
                    TemplatesComboBox.DataContext = Model;
                }));

        }
    }
}
