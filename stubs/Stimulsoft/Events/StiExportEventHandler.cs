// Stands in for the handler type of StiReport.Exporting, which 030 (ReportView) subscribes to.
using Stimulsoft.Base;

namespace Stimulsoft.Report.Events
{
    public delegate void StiExportEventHandler(object sender, StiExportEventArgs e);
}
