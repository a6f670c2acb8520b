/*
 * Mutable store of the choices made in a report wizard session: the report and its target,
 * selected and expanded ids, date range, email delivery, settings, columns, culture names,
 * template id and output format. Every property is a plain field accessor with no validation or
 * change notification. Clone builds an independent copy so one session's edits do not alter
 * another's arrays. The integer and Guid id arrays are copied element by element through two
 * helpers, while some other references are shared.
 */
using System;
using Scout.Infrastructure;
using Scout.Plugins.Core.Reports.Rendering;
using Scout.Plugins.Core.Reports.Settings;
using Scout.Plugins.Core.Reports.Targets;

namespace Scout.Explorer.Modules.Reports.Controller.Wizard;

public class WizardSessionSavings
{
	private Guid _selectedReport;

	private ReportTargetInfo _selectedReportTargetType;

	private int[] _selectedDriverIds;

	private int[] _selectedEmployeesGroupsIds;

	private int[] _selectedScopeIds;

	private int[] _selectedUnitIds;

	private int[] _selectedUnitsGroupsIds;

	/// <summary>
	/// Nullable, and null is copied as is by Clone.
	/// </summary>
	private DateTimeRange? _range;

	/// <summary>
	/// Clone shares this array with the copy, so changing its elements is visible through both
	/// objects.
	/// </summary>
	private string[] _emails;

	private string _newEmail;

	private IReportSettings _selectedSettings;

	private ReportColumn[] _selectedColumns;

	private string _selectedReportCultureName;

	private string _selectedReportUiCultureName;

	private Guid? _selectedReportTemplateId;

	/// <summary>
	/// Guid-typed, unlike the other two expanded-id arrays, which is why Clone needs
	/// CloneGuidArray.
	/// </summary>
	private Guid[] _expandedUnitGroupIds;

	private int[] _expandedDriverGroupIds;

	private int[] _expandedUnitsGroupsIds;

	private bool _useEmailDelivery;

	private ReportRenderFormat _outputFormat;

	public Guid SelectedReport
	{
		get
		{
			return _selectedReport;
		}
		set
		{
			_selectedReport = value;
		}
	}

	public ReportTargetInfo SelectedReportTargetType
	{
		get
		{
			return _selectedReportTargetType;
		}
		set
		{
			_selectedReportTargetType = value;
		}
	}

	public int[] SelectedDriverIds
	{
		get
		{
			return _selectedDriverIds;
		}
		set
		{
			_selectedDriverIds = value;
		}
	}

	public int[] SelectedEmployeesGroupsIds
	{
		get
		{
			return _selectedEmployeesGroupsIds;
		}
		set
		{
			_selectedEmployeesGroupsIds = value;
		}
	}

	public int[] SelectedScopeIds
	{
		get
		{
			return _selectedScopeIds;
		}
		set
		{
			_selectedScopeIds = value;
		}
	}

	public int[] SelectedUnitIds
	{
		get
		{
			return _selectedUnitIds;
		}
		set
		{
			_selectedUnitIds = value;
		}
	}

	public int[] SelectedUnitsGroupsIds
	{
		get
		{
			return _selectedUnitsGroupsIds;
		}
		set
		{
			_selectedUnitsGroupsIds = value;
		}
	}

	public DateTimeRange? Range
	{
		get
		{
			return _range;
		}
		set
		{
			_range = value;
		}
	}

	public string[] Emails
	{
		get
		{
			return _emails;
		}
		set
		{
			_emails = value;
		}
	}

	public string NewEmail
	{
		get
		{
			return _newEmail;
		}
		set
		{
			_newEmail = value;
		}
	}

	public IReportSettings SelectedSettings
	{
		get
		{
			return _selectedSettings;
		}
		set
		{
			_selectedSettings = value;
		}
	}

	public ReportColumn[] SelectedColumns
	{
		get
		{
			return _selectedColumns;
		}
		set
		{
			_selectedColumns = value;
		}
	}

	public string SelectedReportCultureName
	{
		get
		{
			return _selectedReportCultureName;
		}
		set
		{
			_selectedReportCultureName = value;
		}
	}

	public string SelectedReportUiCultureName
	{
		get
		{
			return _selectedReportUiCultureName;
		}
		set
		{
			_selectedReportUiCultureName = value;
		}
	}

	public Guid? SelectedReportTemplateId
	{
		get
		{
			return _selectedReportTemplateId;
		}
		set
		{
			_selectedReportTemplateId = value;
		}
	}

	public Guid[] ExpandedUnitGroupIds
	{
		get
		{
			return _expandedUnitGroupIds;
		}
		set
		{
			_expandedUnitGroupIds = value;
		}
	}

	public int[] ExpandedDriverGroupIds
	{
		get
		{
			return _expandedDriverGroupIds;
		}
		set
		{
			_expandedDriverGroupIds = value;
		}
	}

	public int[] ExpandedUnitsGroupsIds
	{
		get
		{
			return _expandedUnitsGroupsIds;
		}
		set
		{
			_expandedUnitsGroupsIds = value;
		}
	}

	public bool UseEmailDelivery
	{
		get
		{
			return _useEmailDelivery;
		}
		set
		{
			_useEmailDelivery = value;
		}
	}

	public ReportRenderFormat OutputFormat
	{
		get
		{
			return _outputFormat;
		}
		set
		{
			_outputFormat = value;
		}
	}

	/// <summary>
	/// Id arrays get fresh copies, and Emails and SelectedReportTargetType are assigned as the same
	/// references. SelectedSettings is copied by its own Clone, so how deep that copy goes depends
	/// on that implementation. SelectedColumns gets a new array holding the same elements, so
	/// element objects of a reference type are shared. Null settings or columns stay null through
	/// the null-conditional calls.
	/// </summary>
	public WizardSessionSavings Clone()
	{
		return new WizardSessionSavings
		{
			SelectedReport = SelectedReport,
			SelectedReportTargetType = SelectedReportTargetType,
			SelectedDriverIds = CloneIntArray(SelectedDriverIds),
			SelectedEmployeesGroupsIds = CloneIntArray(SelectedEmployeesGroupsIds),
			SelectedUnitsGroupsIds = CloneIntArray(SelectedUnitsGroupsIds),
			SelectedScopeIds = CloneIntArray(SelectedScopeIds),
			SelectedUnitIds = CloneIntArray(SelectedUnitIds),
			Range = Range,
			Emails = Emails,
			NewEmail = NewEmail,
			OutputFormat = OutputFormat,
			UseEmailDelivery = UseEmailDelivery,
			SelectedSettings = SelectedSettings?.Clone(),
			SelectedColumns = (ReportColumn[])SelectedColumns?.Clone(),
			SelectedReportCultureName = SelectedReportCultureName,
			SelectedReportUiCultureName = SelectedReportUiCultureName,
			SelectedReportTemplateId = SelectedReportTemplateId,
			ExpandedUnitGroupIds = CloneGuidArray(ExpandedUnitGroupIds),
			ExpandedDriverGroupIds = CloneIntArray(ExpandedDriverGroupIds),
			ExpandedUnitsGroupsIds = CloneIntArray(ExpandedUnitsGroupsIds)
		};
	}

	/// <summary>
	/// Null returns null, and an empty array returns a new empty array. Example: [3, 7] becomes a
	/// separate [3, 7], so setting copy[0] = 9 leaves the original as [3, 7].
	/// </summary>
	private static int[] CloneIntArray(int[] array)
	{
		if (array == null)
		{
			return null;
		}
		int[] copy = new int[array.Length];
		// Copies all Length elements from index 0.
		Array.Copy(array, copy, array.Length);
		return copy;
	}

	/// <summary>
	/// Same contract as CloneIntArray, for Guid arrays. Null stays null, and any other input
	/// returns a new array of the same length and contents.
	/// </summary>
	private static Guid[] CloneGuidArray(Guid[] array)
	{
		if (array == null)
		{
			return null;
		}
		Guid[] copy = new Guid[array.Length];
		Array.Copy(array, copy, array.Length);
		return copy;
	}
}
