/*
 * Holds the per-report-type appearance list as a client setting, keyed by a fixed Guid that its
 * setting info also uses.
 */
using System;
using System.Collections.Generic;
using Scout.Infrastructure.Client.Settings;

namespace Scout.Explorer.Modules.Reports.ReportTypeAppearance
{
    public class ReportTypeAppearanceSetting : ISetting
    {
        public Guid SettingId
        {
            get { return Id; }
        }

        /// <summary>
        /// Deep copy: each item is rebuilt from its four values, and a null array becomes an empty
        /// array in the copy.
        /// </summary>
        public ISetting Clone()
        {
            var list = new List<ReportTypeAppearanceItem>();
            foreach (var item in ReportTypeAppearances ?? new ReportTypeAppearanceItem[0])
            {
                list.Add(new ReportTypeAppearanceItem(item.ReportTypeId, item.IsVisible, item.OrderNumber, item.ReportDataSourceType));
            }
            return new ReportTypeAppearanceSetting { ReportTypeAppearances = list.ToArray() };
        }

        /// <summary>
        /// A new Guid is built on each read, but it always has the same value, so comparisons by
        /// value hold.
        /// </summary>
        public static Guid Id
        {
            get { return new Guid("00000000-0000-0000-0000-000000000322"); }
        }

        public ReportTypeAppearanceItem[] ReportTypeAppearances { get; set; }
    }
}
