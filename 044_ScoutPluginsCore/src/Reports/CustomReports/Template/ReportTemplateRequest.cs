/*
 * Describes a template request: the units, the time range, a resource name template and a scope
 * assignment.
 */
using System;
using System.Collections.Generic;
using Scout.Plugins.Core.Scopes;

namespace Scout.Plugins.Core.Reports.CustomReports.Template
{
    public class ReportTemplateRequest
    {
        public List<ReportTemplateUnit> Units { get; set; }
        public DateTime Begin { get; set; }
        public DateTime End { get; set; }
        public string ResourceNameTemplate { get; set; }
        public ObjectScopesAssignment ScopesAssignment { get; set; }

        /// <summary>
        /// Units starts as an empty list so callers can add to it at once; the setter can still
        /// replace it.
        /// </summary>
        public ReportTemplateRequest()
        {
            Units = new List<ReportTemplateUnit>();
        }
    }
}
