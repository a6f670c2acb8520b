/*
 * Immutable record of how one report type is shown, keyed by the report type's Guid: whether it is
 * visible, its position and its data source kind.
 */
using System;
using Scout.Plugins.Core.Reports;

namespace Scout.Explorer.Modules.Reports.ReportTypeAppearance
{
    public class ReportTypeAppearanceItem
    {
        public ReportTypeAppearanceItem(Guid reportTypeId, bool isVisible, int orderNumber, ReportDataSourceType reportDataSourceType)
        {
            ReportTypeId = reportTypeId;
            IsVisible = isVisible;
            OrderNumber = orderNumber;
            ReportDataSourceType = reportDataSourceType;
        }

        public Guid ReportTypeId { get; private set; }
        public bool IsVisible { get; private set; }
        /// <summary>
        /// OrderNumber is stored as given; nothing here checks its range or that it is unique among
        /// items.
        /// </summary>
        public int OrderNumber { get; private set; }
        public ReportDataSourceType ReportDataSourceType { get; private set; }
    }
}
