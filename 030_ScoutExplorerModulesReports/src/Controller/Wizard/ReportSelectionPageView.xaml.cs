/*
 * Code-behind for the report selection page, where each report is shown as a radio button. Setting
 * ViewModel makes the view model the DataContext and binds a private SelectedReport dependency
 * property two-way to the view model's SelectedReport. That property is the only link between the
 * radio buttons and the view model. ItemAdded runs when a radio button loads and checks it if it
 * shows the current selection. ItemSelectionChanged then copies each newly checked button's item
 * back through the binding.
 */
namespace Scout.Explorer.Modules.Reports.Controller.Wizard
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;

    using Scout.Explorer.Modules.Reports.Templates;

    /// <summary>
    /// Interaction logic for ReportSelectionPageView.xaml
    /// </summary>
    public partial class ReportSelectionPageView
    {
        public ReportSelectionPageView()
        {
            this.InitializeComponent();
        }

        public ReportSelectionPageViewModel ViewModel
        {
            get
            {
                return this.DataContext as ReportSelectionPageViewModel;
            }

            set
            {
                this.DataContext = value;

                // Source is set explicitly, so the binding follows this view model object and not
                // whatever DataContext is inherited later.
                var selectedReportBinding = new Binding("SelectedReport")
                                                {
                                                    Source = value,
                                                    Mode = BindingMode.TwoWay
                                                };
                this.SetBinding(ReportSelectionPageView.SelectedReportProperty, selectedReportBinding);
            }
        }

        private void ItemAdded(object sender, RoutedEventArgs e)
        {
            var radioButton = sender as RadioButton;

            if (radioButton == null)
            {
                return;
            }

            // Unsubscribing here makes the initial check run only once per radio button, even if
            // Loaded fires again when the button re-enters the visual tree.
            radioButton.Loaded -= new RoutedEventHandler(this.ItemAdded);
            // This is a reference comparison. It runs before Checked is subscribed, so checking
            // the button here is not written back as a new selection.
            if (radioButton.DataContext == this.SelectedReport)
            {
                radioButton.IsChecked = true;
            }

            radioButton.Checked += new RoutedEventHandler(this.ItemSelectionChanged);
        }

        private void ItemSelectionChanged(object sender, RoutedEventArgs e)
        {
            var radioButton = sender as FrameworkElement;

            if (radioButton == null)
            {
                return;
            }

            // The two-way binding carries this value into the view model's SelectedReport.
            this.SelectedReport = radioButton.DataContext;
        }

        #region Public Properties
        /// <summary>
        /// Gets or sets the selected report
        /// </summary>
        private object SelectedReport
        {
            get
            {
                return this.GetValue(SelectedReportProperty);
            }

            set
            {
                this.SetValue(SelectedReportProperty, value);
            }
        }

        #region Used dependency properties
        private static readonly DependencyProperty SelectedReportProperty =
            DependencyProperty.Register("SelectedReport", typeof(object), typeof(ReportSelectionPageView), new PropertyMetadata(null));
        #endregion
        #endregion
    }
}
