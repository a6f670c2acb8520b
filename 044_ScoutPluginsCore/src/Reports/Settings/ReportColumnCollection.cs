/*
 * Holds the ordered array of report columns for a template and produces independent copies of it.
 * The parameterless constructor starts with an empty array. The array constructor stores whatever
 * it is given, including null.
 */
using System;
using System.Collections.Generic;

namespace Scout.Plugins.Core.Reports.Settings
{
    public class ReportColumnCollection
    {
        public ReportColumn[] ReportColumns
        {
            get;
            private set;
        }


        public ReportColumnCollection()
        {
            ReportColumns = new ReportColumn[0];
        }

        public ReportColumnCollection(ReportColumn[] columns)
        {
            ReportColumns = columns;
        }

        public ReportColumnCollection Clone()
        {
            var columns = ReportColumns;
            // A null or empty source gives a fresh empty collection. Otherwise each non-null
            // column is cloned, so [a, null, b] becomes a two-element array.
            if (columns != null && columns.Length > 0)
            {
                var resultColumns = new List<ReportColumn>(columns.Length);
                foreach (var column in columns)
                {
                    if (column == null)
                    {
                        continue;
                    }
                    try
                    {
                        resultColumns.Add(column.Clone());
                    }
                    catch (Exception)
                    {
                    }
                }
                return new ReportColumnCollection(resultColumns.ToArray());
            }
            return new ReportColumnCollection();
        } 
    }
}
