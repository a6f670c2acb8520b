/*
 * A named filter value, together with the type that the value is read as.
 */
using System;

namespace Scout.Plugins.Core.Reports.CustomReports.Template.Settings
{
	public interface IFilterSettings
	{
		string FilterName { get; }

		object FilterValue { get; }

		System.Type FitlerValueType { get; }
	}
}
