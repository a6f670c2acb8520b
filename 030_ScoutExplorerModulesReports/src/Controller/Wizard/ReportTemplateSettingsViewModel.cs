/*
 * Dialog view model that asks for a name for a new report template and rejects an empty name or
 * one already used by an existing template. The constructor copies the existing template names
 * into a set once. The indexer validates on request, sets IsValid and refreshes the apply command,
 * whose CanApply just reads IsValid. Apply and Cancel each raise Completed, carrying true or
 * false.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Scout.Explorer.Modules.Reports.Properties;
using Scout.Explorer.Modules.Reports.Templates;
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Dialog;

namespace Scout.Explorer.Modules.Reports.Controller.Wizard;

public class ReportTemplateSettingsViewModel : ViewModelBase, IDialog
{
	private readonly DialogHeaderSettings headerSettings;

	private readonly DialogFooterSettings footerSettings;

	private readonly DelegateCommand applyCommand;

	private readonly DelegateCommand cancelCommand;

	private string _reportName;

	/// <summary>
	/// Names captured in the constructor; templates added to the source collection later are not
	/// seen. The default string comparison is case-sensitive.
	/// </summary>
	private readonly HashSet<string> _existingTemplates;

	public DialogHeaderSettings HeaderSettings
	{
		get
		{
			return headerSettings;
		}
	}

	public DialogFooterSettings FooterSettings
	{
		get
		{
			return footerSettings;
		}
	}

	public DelegateCommand ApplyCommand
	{
		get
		{
			return applyCommand;
		}
	}

	public DelegateCommand CancelCommand
	{
		get
		{
			return cancelCommand;
		}
	}

	public string ReportName
	{
		get
		{
			return _reportName;
		}
		set
		{
			_reportName = value;
			// This is the same key the indexer matches, so whoever asks for errors re-validates
			// the new name.
			RaisePropertyChanged(fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(38498));
			// Makes the apply button query CanApply again.
			ApplyCommand.RaiseCanExecuteChanged();
		}
	}

	/// <summary>
	/// Returns an error message for the named property, or null, and updates IsValid and the apply
	/// command as a side effect. Any other non-empty name reaches the final branch and sets IsValid
	/// to true.
	/// </summary>
	public override string this[string columnName]
	{
		get
		{
			// An empty or null name returns at once and leaves IsValid unchanged.
			if (string.IsNullOrEmpty(columnName))
			{
				return null;
			}
			if (columnName == fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(38498))
			{
				if (string.IsNullOrEmpty(_reportName))
				{
					IsValid = false;
					ApplyCommand.RaiseCanExecuteChanged();
					return Resources.ReportController_TemplateEnterName;
				}
				// Exact match: with "Weekly" existing, "Weekly" is rejected but "weekly" passes.
				if (_existingTemplates.Contains(_reportName))
				{
					IsValid = false;
					ApplyCommand.RaiseCanExecuteChanged();
					return Resources.ReportController_TemplateAlreadyExists;
				}
			}
			IsValid = true;
			ApplyCommand.RaiseCanExecuteChanged();
			return null;
		}
	}

	public event EventHandler<DialogResultEventArgs> Completed;

	public ReportTemplateSettingsViewModel(ObservableCollection<ReportTemplateViewModel> existingTemplates)
	{
		_existingTemplates = new HashSet<string>();
		// A null collection leaves the set empty. Null entries are skipped, and duplicate names
		// collapse into one.
		if (existingTemplates != null)
		{
			foreach (ReportTemplateViewModel existingTemplate in existingTemplates)
			{
				if (existingTemplate != null)
				{
					_existingTemplates.Add(existingTemplate.Name);
				}
			}
		}
		applyCommand = new DelegateCommand(new Action(Apply), new Func<bool>(CanApply));
		cancelCommand = new DelegateCommand(new Action(Cancel));
		headerSettings = new DialogHeaderSettings(Resources.ReportController_TemplateEnterName);
		footerSettings = new DialogFooterSettings(DialogButton.CreateApplyButton(ApplyCommand, false), DialogButton.CreateCancelButton(CancelCommand, false));
	}

	/// <summary>
	/// Reflects the last indexer result, so Apply is enabled only after a validation that passed.
	/// </summary>
	private bool CanApply()
	{
		return IsValid;
	}

	private void Apply()
	{
		// Reports success to the subscriber. With no subscriber nothing happens.
		Completed?.Invoke(this, new DialogResultEventArgs(true));
	}

	private void Cancel()
	{
		Completed?.Invoke(this, new DialogResultEventArgs(false));
	}
}
