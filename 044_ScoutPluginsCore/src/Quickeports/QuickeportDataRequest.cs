/*
 * Asks for a report's data by Guid; ReportId stays a writable public field.
 */
using System;

namespace Scout.Plugins.Core.Quickeports
{
    public class QuickeportDataRequest
    {
        public Guid ReportId;

        public QuickeportDataRequest(Guid reportId)
        {
            ReportId = reportId;
        }
    }
}
