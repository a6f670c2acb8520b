/*
 * Wraps a report target description for display and maps its target type to a localized title from
 * the module resources. Title switches on the target type. For units and drivers it hands off to a
 * helper that also looks at cardinality and picks a one, many or generic string. The title is
 * computed on every read from the current TargetInfo, and nothing is cached.
 */
#region using

using System.Runtime.CompilerServices;
using Scout.Explorer.Modules.Reports.Properties;
using Scout.Infrastructure.Client;
using Scout.Plugins.Core.Reports.Targets;

#endregion

namespace Scout.Explorer.Modules.Reports.Targets
{
    public class ReportTargetViewModel : ViewModelBase
    {
        #region fields
        /// <summary>
        /// Replaced through the public setter without raising a change notification, so a bound
        /// Title is not refreshed automatically when the info changes.
        /// </summary>
        private ReportTargetInfo _targetInfo;
        #endregion

        #region properties
        public ReportTargetInfo TargetInfo
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _targetInfo; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _targetInfo = value; }
        }
        #endregion

        #region initialization
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ReportTargetViewModel(ReportTargetInfo info)
        {
            TargetInfo = info;
        }
        #endregion

        #region public methods
        public string Title
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // TargetInfo must be set, since both its type and its cardinality are read here.
                switch (TargetInfo.ReportTargetType)
                {
                    case ReportTargetType.Unknown:
                        return Resources.ReportTargetType_Unknown;
                    case ReportTargetType.Unit:
                        // For example, a Unit target with cardinality One yields
                        // ReportTargetType_ByOneUnit, and Many yields
                        // ReportTargetType_BySomeUnits.
                        return _GetReportUnitTypeTitle(TargetInfo.ReportTargetCardinality);
                    case ReportTargetType.UnitsGroup:
                        return Resources.ReportTargetType_UnitsGroup;
                    case ReportTargetType.Driver:
                        return _GetReportDriverTypeTitle(TargetInfo.ReportTargetCardinality);
                    case ReportTargetType.EmployeeGroup:
                        return Resources.ReportTargetType_EmployeesGroup;
                    case ReportTargetType.Company:
                        return Resources.ReportTargetType_Company;
                    default:
                        // A type value not listed here gives an empty title rather than the
                        // Unknown text.
                        return string.Empty;
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private string _GetReportUnitTypeTitle(ReportTargetCardinality cardinality)
        {
            switch (cardinality)
            {
                case ReportTargetCardinality.One:
                    return Resources.ReportTargetType_ByOneUnit;
                case ReportTargetCardinality.Many:
                    return Resources.ReportTargetType_BySomeUnits;
                default:
                    // Any cardinality other than One or Many falls back to the generic unit title.
                    return Resources.ReportTargetType_Unit;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private string _GetReportDriverTypeTitle(ReportTargetCardinality cardinality)
        {
            switch (cardinality)
            {
                case ReportTargetCardinality.One:
                    // Driver targets are titled with the employee wording: One gives ByEmployee,
                    // and Many gives BySomeEmployees.
                    return Resources.ReportTargetType_ByEmployee;
                case ReportTargetCardinality.Many:
                    return Resources.ReportTargetType_BySomeEmployees;
                default:
                    return Resources.ReportTargetType_Driver;
            }
        }
        #endregion
    }
}
