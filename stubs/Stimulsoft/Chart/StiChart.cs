// Stands in for Stimulsoft's chart component and its series, as 017 reads the first series' value column.
using System.Collections.Generic;
using Stimulsoft.Report.Components;

namespace Stimulsoft.Report.Chart
{
    public class StiChart : StiComponent
    {
        private readonly List<StiSeries> _series = new List<StiSeries>();

        public List<StiSeries> Series
        {
            get { return _series; }
        }
    }

    public class StiSeries
    {
        public string ValueDataColumn { get; set; }
    }
}
