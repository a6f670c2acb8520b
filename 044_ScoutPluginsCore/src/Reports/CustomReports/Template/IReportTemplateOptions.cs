/*
 * Settings a report template needs: the connection string, data source and OData names, login
 * credentials, the auth address and client id, and a time zone. The time zone is the only one that
 * can also be set.
 */
using System;

namespace Scout.Plugins.Core.Reports.CustomReports.Template
{
	public interface IReportTemplateOptions
	{
		string AppServerConnectionString { get; }

		string ODataFilterVariableAlias { get; }

		string DataSourceGroup { get; }

		string UnitsBusinessObject { get; }

		bool ConfigureSqlCommand { get; }

		bool ConfigureConnectionString { get; }

		string CurrentUserLogin { get; }

		string CurrentUserPassword { get; }

		string AuthAddress { get; }

		System.Guid AuthClientId { get; }

		string TimeZone { get; set; }
	}
}
