/*
 * Holds a target type and cardinality set once in the constructor. It has no serialization
 * attributes and no custom equality, so it falls back to the default struct comparison.
 */
namespace Scout.Plugins.Core.Reports.Targets
{
    public struct ReportTargetInfoDto
    {
        public ReportTargetType ReportTargetType
        {
            get;
            private set;
        }

        public ReportTargetCardinality ReportTargetCardinality
        {
            get;
            private set;
        }

        public ReportTargetInfoDto(ReportTargetType reportTargetType, ReportTargetCardinality reportTargetCardinality) : this()
        {
            ReportTargetType = reportTargetType;
            ReportTargetCardinality = reportTargetCardinality;
        }
    }
}
