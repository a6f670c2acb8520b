/*
 * Read-only bundle of inputs for the report wizard: report types, visible report ids, data source
 * types, driver, employee and unit groups, and the saved session state. Every property has a
 * private setter and is assigned once, in the constructor. Null arrays are replaced with empty
 * arrays so consumers can enumerate them without null checks. The arrays are kept by reference, so
 * changing their elements from outside changes what this object exposes.
 */
using System;
using System.Collections.Generic;
using Scout.Explorer.Modules.Reports.CoreReports;
using Scout.Plugins.Core.Client.Drivers;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Core.Reports;

namespace Scout.Explorer.Modules.Reports.Controller.Wizard;

public class ReportWizardContextParams
{
	private ReportTypeViewModel[] _reports;

	private Guid[] _visibleReportIds;

	private IReadOnlyList<ReportDataSourceType> _dataSourceTypes;

	private DriversGroupViewModel[] _drivers;

	/// <summary>
	/// Filled from the constructor's driversGroup argument.
	/// </summary>
	private DriversGroupViewModel[] _employeesGroups;

	private ScopeUnitsCountViewModel[] _unitsGroups;

	private UnitGroupViewModel[] _units;

	private WizardSessionSavings _savings;

	public ReportTypeViewModel[] Reports
	{
		get
		{
			return _reports;
		}
		private set
		{
			_reports = value;
		}
	}

	public Guid[] VisibleReportIds
	{
		get
		{
			return _visibleReportIds;
		}
		private set
		{
			_visibleReportIds = value;
		}
	}

	public IReadOnlyList<ReportDataSourceType> DataSourceTypes
	{
		get
		{
			return _dataSourceTypes;
		}
		private set
		{
			_dataSourceTypes = value;
		}
	}

	public DriversGroupViewModel[] Drivers
	{
		get
		{
			return _drivers;
		}
		private set
		{
			_drivers = value;
		}
	}

	public DriversGroupViewModel[] EmployeesGroups
	{
		get
		{
			return _employeesGroups;
		}
		private set
		{
			_employeesGroups = value;
		}
	}

	public ScopeUnitsCountViewModel[] UnitsGroups
	{
		get
		{
			return _unitsGroups;
		}
		private set
		{
			_unitsGroups = value;
		}
	}

	public UnitGroupViewModel[] Units
	{
		get
		{
			return _units;
		}
		private set
		{
			_units = value;
		}
	}

	public WizardSessionSavings Savings
	{
		get
		{
			return _savings;
		}
		private set
		{
			_savings = value;
		}
	}

	/// <summary>
	/// Parameter order differs from property order: units comes fifth, and driversGroup (sixth)
	/// feeds EmployeesGroups.
	/// </summary>
	public ReportWizardContextParams(ReportTypeViewModel[] reportTypes, Guid[] visibleReportIds, IReadOnlyList<ReportDataSourceType> dataSourceTypes, DriversGroupViewModel[] drivers, UnitGroupViewModel[] units, DriversGroupViewModel[] driversGroup, ScopeUnitsCountViewModel[] unitsGroups, WizardSessionSavings savings)
	{
		// For example, a null reportTypes gives a zero-length array, so Reports.Length is 0.
		Reports = reportTypes ?? new ReportTypeViewModel[0];
		VisibleReportIds = visibleReportIds ?? new Guid[0];
		// Stored as given with no substitute, so this list may be null.
		DataSourceTypes = dataSourceTypes;
		Drivers = drivers ?? new DriversGroupViewModel[0];
		Units = units ?? new UnitGroupViewModel[0];
		EmployeesGroups = driversGroup ?? new DriversGroupViewModel[0];
		UnitsGroups = unitsGroups ?? new ScopeUnitsCountViewModel[0];
		// May be null. No default instance is created.
		Savings = savings;
	}
}
