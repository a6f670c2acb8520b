// Stands in for Stimulsoft's StiExportEventArgs, passed to StiReport.Exporting handlers (030, ReportView).
using System;

namespace Stimulsoft.Base
{
    public class StiExportEventArgs : EventArgs
    {
    }
}
