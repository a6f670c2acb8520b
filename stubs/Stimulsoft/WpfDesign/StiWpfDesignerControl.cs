// Stands in for Stimulsoft's WPF report designer, which sends SavingReportInDesigner with itself as sender (009 reads
// the designed Report from it). No designer is shown here.
using System.Windows.Controls;

namespace Stimulsoft.Report.WpfDesign
{
    public class StiWpfDesignerControl : Control
    {
        public StiReport Report { get; set; }
    }
}
