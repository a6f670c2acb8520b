/*
 * WPF user control serving as a dialog view; its typed Model property reads and writes the
 * DataContext as a ReportTemplateDialogViewModel.
 */
using Scout.Infrastructure.Client.Dialog;
using System.Windows;
using System.Windows.Controls;
using ReportTemplateDialogs;

namespace Scout.Plugins.Core.Client.Manager.Reports
{
    public partial class EditReportTemplateView : UserControl, IDialogView
    {
        readonly DialogViewSetttings viewSettings;

        public EditReportTemplateView()
        {
            InitializeComponent();
        }

        internal ReportTemplateDialogViewModel Model
        {
            // The `as` cast yields null when DataContext is unset or holds an object of another
            // type, so callers get null rather than an exception.
            get { return DataContext as ReportTemplateDialogViewModel; }
            set { DataContext = value; }
        }

        public DialogViewSetttings ViewSettings => viewSettings;
    }
}
