/*
 * Pairs a display name with a System.DayOfWeek value for one selectable day.
 */
using System;

namespace Scout.Explorer.Modules.Reports.ReportScheduler.Wizard.Items
{
    public class DayOfWeekItem
    {
        public string DayOfWeekName { get; set; }
        public DayOfWeek DayOfWeekValue { get; set; }
    }
}
