// Stands in for Stimulsoft's report dictionary as 017 uses it: the restrictions on what the designer shows, and the
// data source a data band reads (by name). It keeps the restrictions added.
using System.Collections.Generic;

namespace Stimulsoft.Report.Dictionary
{
    public class StiDictionary
    {
        private readonly StiRestrictions _restrictions = new StiRestrictions();

        public StiRestrictions Restrictions
        {
            get { return _restrictions; }
        }
    }

    public class StiRestrictions
    {
        private readonly Dictionary<string, StiRestrictionTypes> _restrictions = new Dictionary<string, StiRestrictionTypes>();

        public void Add(string name, StiDataType dataType, StiRestrictionTypes type)
        {
            _restrictions[dataType + "/" + name] = type;
        }
    }

    public class StiDataSource
    {
        public string Name { get; set; }
    }

    public enum StiDataType
    {
        DataSource,
    }

    public enum StiRestrictionTypes
    {
        DenyShow,
    }
}
