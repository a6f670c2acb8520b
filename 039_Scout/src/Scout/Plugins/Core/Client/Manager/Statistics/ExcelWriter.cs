/*
 * Builds a two-sheet Excel workbook with the EPPlus OfficeOpenXml package and saves it to a file.
 * The public Write projects version records and company records into rows of strings. AddSheet
 * creates a named sheet and puts the column header row in front of the data. The private Write
 * then places every string in a cell, starting at row 1, column 1. Columns are auto-fitted only
 * after all values are written, and then the package is saved.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using OfficeOpenXml;

using Scout.Plugins.Core.Client.Manager.Properties;

namespace Scout.Plugins.Core.Client.Manager.Statistics
{
    public class ExcelWriter
    {
        public void Write(
            string fileName,
            IEnumerable<VersionStatistics> versions,
            IEnumerable<CompanyStatistics> companies)
        {
            // The package exists only inside this using block and is disposed after SaveAs, even
            // when saving throws.
            using (var package = new ExcelPackage())
            {
                // The "P" format multiplies the ratio by 100 and uses the current culture, so a
                // Ratio of 0.25 is written as 25 percent with two decimals.
                var versionsSheet = AddSheet(
                    package,
                    Resources.Statistic_General,
                    new[]
                        {
                            Resources.StatisticView_FirmwareColumnHeader,
                            Resources.StatisticView_TerminalsColumnHeader,
                            Resources.StatisticView_RatioColumnHeader,
                        },
                    versions.Select(v => new[] { v.Version, v.Count.ToString(), v.Ratio.ToString("P") }));

                var groupsSheet = AddSheet(
                    package,
                    Resources.Statistics_ByGroups,
                    new[]
                        {
                            Resources.StatisticView_AssignedCompanyColumnHeader,
                            Resources.StatisticView_TerminalsColumnHeader,
                            Resources.StatisticView_FirmwareVersionsColumnHeader,
                            Resources.StatisticView_LoaderVersionsColumnHeader,
                            Resources.StatisticView_HardwareVersionsColumnHeader,
                        },
                    companies.Select(
                        c =>
                        new[]
                            {
                                c.Name,
                                c.Terminals.ToString(),
                                c.Firmwares.ToString(),
                                c.LoaderVersions.ToString(),
                                c.HardwareVersions.ToString(),
                            }));

                // Auto-fit runs after all cells are filled, so each column width fits the longest
                // text written to it.
                Array.ForEach(new[] { versionsSheet, groupsSheet }, c => c.Cells.AutoFitColumns());

                package.SaveAs(new FileInfo(fileName));
            }
        }

        private static ExcelWorksheet AddSheet(ExcelPackage package, string header, IEnumerable<string> columnHeaders, IEnumerable<IEnumerable<string>> data)
        {
            var sheet = package.Workbook.Worksheets.Add(header);

            // The header row is element 0 of the combined sequence, so with an initial row of 1 it
            // lands in row 1 and the first data row lands in row 2.
            Write(sheet, 1, new[] { columnHeaders }.Concat(data));

            return sheet;
        }

        private static void Write(ExcelWorksheet sheet, int initial, IEnumerable<IEnumerable<string>> data)
        {
            foreach (var row in WithIndexes(data))
            {
                foreach (var columnValue in WithIndexes(row.Value))
                {
                    // Indexes are zero-based but sheet cells start at 1. For example, the third
                    // value of the second row goes to row initial + 1, column 3. Values are stored
                    // as strings.
                    sheet.SetValue(initial + row.Index, 1 + columnValue.Index, columnValue.Value);
                }
            }
        }

        /// <summary>
        /// Pairs each element with its zero-based position, so the nested loops above can compute
        /// cell addresses without their own counters.
        /// </summary>
        private static IEnumerable<IndexedItem<T>> WithIndexes<T>(IEnumerable<T> source)
        {
            return source.Select((v, i) => new IndexedItem<T>(v, i));
        }

        private struct IndexedItem<T>
        {
            private readonly T _value;
            private readonly int _index;

            public IndexedItem(T v, int i)
            {
                _value = v;
                _index = i;
            }

            public T Value
            {
                get { return _value; }
            }

            public int Index
            {
                get { return _index; }
            }
        }
    }
}
