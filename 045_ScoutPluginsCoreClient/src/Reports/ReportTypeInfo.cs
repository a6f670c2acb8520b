/*
 * Describes one report type: its id, title, description and data source, its list of settings
 * templates, and optional ids of a standard template and a quick-build template. Clone copies the
 * type by cloning each template and wrapping the new list in a ReadOnlyList.
 */
using System;
using System.Collections.Generic;
using Scout.Plugins.Core.Client.Reports.DataSources;
using Scout.Platform.Library.Collections;

namespace Scout.Plugins.Core.Client.Reports
{
    public class ReportTypeInfo
    {
        public Guid ReportTypeId { get; private set; }

        public String Title { get; private set; }

        public String Description { get; private set; }

        public IReadOnlyList<ReportSettingsTemplateInfo> Templates { get; private set; }

        /// <summary>
        /// Holds only an id; nothing here checks that it matches an entry in Templates.
        /// </summary>
        public Guid? QuickBuildTemplateId { get; private set; }

        public Guid? StandardTemplateId { get; private set; }

        public ClientReportDataSource DataSourceType { get; private set; }

        public ReportTypeInfo(Guid reportTypeId, string title, string description,
            ClientReportDataSource dataSourceType,
            IReadOnlyList<ReportSettingsTemplateInfo> templates, Guid? standardTemplateId, Guid? quickBuildTemplateId)
        {
            ReportTypeId = reportTypeId;
            Title = title;
            Description = description;
            DataSourceType = dataSourceType;
            
            Templates = templates;
            StandardTemplateId = standardTemplateId;
            QuickBuildTemplateId = quickBuildTemplateId;
        }

        /// <summary>
        /// Null templates and templates whose Clone throws are dropped, so the copy can hold fewer
        /// entries. From three templates where one is null and one throws, the copy holds one.
        /// StandardTemplateId and QuickBuildTemplateId are copied unchanged even if the template
        /// they name was dropped.
        /// </summary>
        public ReportTypeInfo Clone()
        {
            // A null Templates list stays null in the copy rather than becoming an empty list.
            var templates = Templates;
            var clonedTemplates = templates == null ? null : new List<ReportSettingsTemplateInfo>(templates.Count);
            if (clonedTemplates != null)
            {
                foreach (var clonedTemplate in templates)
                {
                    if (clonedTemplate == null)
                    {
                        continue;
                    }

                    try
                    {
                        clonedTemplates.Add(clonedTemplate.Clone());
                    }
                    catch (Exception)
                    {
                        // ignored
                    }
                }
            }

            return new ReportTypeInfo(ReportTypeId, Title, Description, DataSourceType,
                clonedTemplates == null ? null : new ReadOnlyList<ReportSettingsTemplateInfo>(clonedTemplates),
                StandardTemplateId, QuickBuildTemplateId);
        }
    }
}
