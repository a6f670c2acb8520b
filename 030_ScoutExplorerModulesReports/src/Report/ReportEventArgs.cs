/*
 * Wraps one ReportViewModel as event data, which handlers read through the settable Report
 * property.
 */
using System;

namespace Scout.Explorer.Modules.Reports.Report
{
    public class ReportEventArgs : EventArgs
    {
        #region Fields

        ReportViewModel report;

        #endregion

        #region Constructors

        public ReportEventArgs( ReportViewModel report )
        {
            // Stores the argument without a null check, so handlers may receive null, and any
            // holder can replace the report later.
            Report = report;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the report.
        /// </summary>
        public ReportViewModel Report { get { return report; } set { report = value; } }

        #endregion
    }
}
