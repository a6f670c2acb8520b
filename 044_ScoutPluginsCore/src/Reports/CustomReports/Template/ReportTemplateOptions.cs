/*
 * Holds settings for building report templates, with defaults set in the constructor. The
 * connection string, login, password, client id, time zone and OData address stay null or
 * Guid.Empty until set.
 */
using System;

namespace Scout.Plugins.Core.Reports.CustomReports.Template
{
    public class ReportTemplateOptions : IReportTemplateOptions
    {
        public string AppServerConnectionString { get; set; }
        public string ODataFilterVariableAlias { get; set; }
        /// <summary>
        /// Getter-only, so every instance keeps the group value set in the constructor.
        /// </summary>
        public string DataSourceGroup { get; }
        public string UnitsBusinessObject { get; set; }
        public bool ConfigureSqlCommand { get; set; }
        public bool ConfigureConnectionString { get; set; }
        public string CurrentUserLogin { get; set; }
        public string CurrentUserPassword { get; set; }
        public string AuthAddress { get; set; }
        public Guid AuthClientId { get; set; }
        public string TimeZone { get; set; }
        public string ODataServiceAddress { get; set; }

        public ReportTemplateOptions()
        {
            // Defaults that a caller may overwrite, except DataSourceGroup, which has no setter.
            ODataFilterVariableAlias = "ODataFilter";
            DataSourceGroup = "Statistics";
            UnitsBusinessObject = "Units";
            ConfigureSqlCommand = true;
            ConfigureConnectionString = true;
            AuthAddress = "api/auth/token";
        }
    }
}
