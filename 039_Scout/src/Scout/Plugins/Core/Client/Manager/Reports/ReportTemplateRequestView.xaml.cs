/*
 * Code-behind for a user control that serves as a dialog view. Its Model property reads and writes
 * the control's DataContext as a ReportTemplateRequestViewModel.
 */
namespace Scout.Plugins.Core.Client.Manager.Reports
{
    using System.Windows.Controls;
    using ReportTemplateRequests;
    using Scout.Infrastructure.Client.Dialog;

    /// <summary>
    /// Interaction logic for ReportTemplateRequestView.xaml
    /// </summary>
    public partial class ReportTemplateRequestView : UserControl, IDialogView
    {
        private readonly DialogViewSetttings _viewSettings;

        internal ReportTemplateRequestViewModel Model
        {
            // Returns null when DataContext holds any other type.
            get => DataContext as ReportTemplateRequestViewModel;
            set => DataContext = value;
        }

        public DialogViewSetttings ViewSettings => _viewSettings;

        public ReportTemplateRequestView()
        {
            InitializeComponent();
        }
    }
}
