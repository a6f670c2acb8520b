/*
 * Localized title and description of one report type; ReportDescriptionController keeps one per
 * culture for each report type id.
 */
using System;

namespace Scout.Plugins.Core.Reports
{
    public class ReportDescription
    {
        public ReportDescription(Guid reportTypeId,string title, string description)
        {
            ReportTypeId = reportTypeId;
            Title = title;
            Description = description;
        }

        public Guid ReportTypeId { get; private set; }

        public string Title { get; private set; }

        public string Description { get; private set; }
    }
}
