// Stands in for Stimulsoft's report components as 017 reads them from a template's first page (text, data band,
// chart) and 030 from a clicked component (TagValue). Nothing is laid out or drawn.
using System.Collections.Generic;
using Stimulsoft.Report.Dictionary;

namespace Stimulsoft.Report.Components
{
    public class StiPage
    {
        private readonly List<StiComponent> _components = new List<StiComponent>();

        public List<StiComponent> Components
        {
            get { return _components; }
        }
    }

    public class StiComponent
    {
        public object TagValue { get; set; }
    }

    public class StiText : StiComponent
    {
        public StiText()
        {
            Text = new StiExpression();
        }

        public StiExpression Text { get; set; }
    }

    public class StiDataBand : StiComponent
    {
        public StiDataSource DataSource { get; set; }
    }

    // The text of a component as written in the template.
    public class StiExpression
    {
        public string Value { get; set; }
    }
}
