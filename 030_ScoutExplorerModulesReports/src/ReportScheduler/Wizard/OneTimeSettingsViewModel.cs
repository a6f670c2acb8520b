/*
 * Edits the build time and the begin/end period of a SchedulingOneTimePeriodSettings object held
 * in the shared SchedulerWizardContext. OnInit loads all three values when TimeSettings has that
 * type. The begin and end setters keep the end no earlier than the begin by moving the other value
 * onto the same day, and BuildNowCommand fills in the build time. ApplyPageChanges writes nothing
 * unless all three values are set, and IsValid and the indexer report any value that is null.
 */
using System;
using Scout.Explorer.Modules.Reports.Properties;
using Scout.Infrastructure.Client.Commands;
using Scout.Infrastructure.Client.Wizards;
using Scout.Plugins.Core.Client.DateHelpers;
using Scout.Plugins.Core.Reports.Scheduling;

namespace Scout.Explorer.Modules.Reports.ReportScheduler.Wizard
{
	public class OneTimeSettingsViewModel : WizardPageViewModelBase
	{
		private readonly SchedulerWizardContext _context;

		private DateTime? _buildDateTime;
		private DateTime? _beginDateTime;
		private DateTime? _endDateTime;

		public DateTime? BuildDateTime
		{
			get { return _buildDateTime; }
			set
			{
				// Returning on an equal value skips change notifications when nothing changed.
				if (_buildDateTime == value) { return; }

				_buildDateTime = value;

        RaisePropertyChanged(() => BuildDateTime);
        RaisePropertyChanged(() => IsValid);
      }
		}

		public DateTime? BeginDateTime
		{
			get { return _beginDateTime; }
			set
			{
				if (_beginDateTime == value) { return; }

				_beginDateTime = value;
				if (BeginDateTime != null && EndDateTime != null)
				{
					if (EndDateTime < BeginDateTime)
					{
						// Example: setting begin to day 5 at 14:00 while end is day 3 at 09:00
						// moves end to day 5 at 14:00, the later time of day, so end is not before
						// begin.
						var timeSpan = BeginDateTime.Value.TimeOfDay > EndDateTime.Value.TimeOfDay
							? BeginDateTime.Value.TimeOfDay
							: EndDateTime.Value.TimeOfDay;
						EndDateTime = BeginDateTime.Value.Date.Add(timeSpan);
					}
				}

        RaisePropertyChanged(() => BeginDateTime);
        RaisePropertyChanged(() => IsValid);
      }
		}

		public DateTime? EndDateTime
		{
			get { return _endDateTime; }
			set
			{
				if (_endDateTime == value) { return; }

				_endDateTime = value;
				if (BeginDateTime != null && _endDateTime != null)
				{
					if (BeginDateTime.Value > _endDateTime.Value)
					{
						// Begin takes end's day at the earlier time of day, so it never ends up
						// after end.
						var timeSpan = BeginDateTime.Value.TimeOfDay < _endDateTime.Value.TimeOfDay
							? BeginDateTime.Value.TimeOfDay
							: _endDateTime.Value.TimeOfDay;
						BeginDateTime = _endDateTime.Value.Date.Add(timeSpan);
					}
				}

				RaisePropertyChanged(() => EndDateTime);
				RaisePropertyChanged(() => IsValid);
			}
		}

	  public DelegateCommand BuildNowCommand { get; set; }

    public OneTimeSettingsViewModel(SchedulerWizardContext context)
		{
			_context = context;
	    BuildNowCommand = new DelegateCommand(BuildNowCommand_Execute);
    }

    public sealed override void OnInit()
	  {
	    var timeSettings = _context.TimeSettings as SchedulingOneTimePeriodSettings;
	    if (timeSettings == null)
	    {
	      return;
	    }

	    BuildDateTime = timeSettings.BuildDateTime;
	    BeginDateTime = timeSettings.BeginDateTime;
	    EndDateTime = timeSettings.EndDateTime;
	  }

	  public sealed override bool ApplyPageChanges()
		{
			var timeSettings = _context.TimeSettings as SchedulingOneTimePeriodSettings;
			// All three values must be present; returning false leaves the settings object
			// untouched.
			if (timeSettings == null ||
				BeginDateTime == null ||
				EndDateTime == null ||
				BuildDateTime == null)
			{
				return false;
			}

			// The swap goes through the setters, so both values raise change notifications.
			if (BeginDateTime > EndDateTime)
			{
				var temp = EndDateTime;
				EndDateTime = BeginDateTime;
				BeginDateTime = temp;
			}

			timeSettings.BeginDateTime = BeginDateTime.Value;
			timeSettings.EndDateTime = EndDateTime.Value;
			timeSettings.BuildDateTime = BuildDateTime.Value;

			return true;
		}
		
		public override bool IsValid
		{
			// Valid only when the base rules pass and every one of the three values is set.
			get { return base.IsValid && 
				BeginDateTime != null &&
				EndDateTime != null &&
				BuildDateTime != null; }
		}

		public override string this[string columnName]
		{
			get
			{
				var result = base[columnName];

				if (!string.IsNullOrEmpty(result))
				{
					return result;
				}

				if (columnName == GetPropertyName(() => BeginDateTime))
				{
					if (BeginDateTime == null)
					{
						return Resources.OneTimeSettingsViewModel_ValueMustBeDeclared;
					}
				}

				if (columnName == GetPropertyName(() => EndDateTime))
				{
					if (EndDateTime == null)
					{
						return Resources.OneTimeSettingsViewModel_ValueMustBeDeclared;
					}
				}

				if (columnName == GetPropertyName(() => BuildDateTime))
				{
					if (BuildDateTime == null)
					{
						return Resources.OneTimeSettingsViewModel_ValueMustBeDeclared;
					}
				}

				return null;
			}
		}

    private void BuildNowCommand_Execute()
    {
      // The build time is set to one minute after DateTimeHelper.Now.
      BuildDateTime = DateTimeHelper.Now.AddMinutes(1);
    }
  }
}
