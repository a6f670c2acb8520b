/*
 * Edits the begin and end times of a SchedulingNeverPeriodSettings object held in the shared
 * SchedulerWizardContext. OnInit loads both values when TimeSettings has that type, and the
 * setters keep the end no earlier than the begin by moving the other value onto the same day.
 * ApplyPageChanges writes the values back. Setting a property to null only clears a validity flag,
 * which IsValid and the indexer then report.
 */
using System;
using Scout.Explorer.Modules.Reports.Properties;
using Scout.Infrastructure.Client.Wizards;
using Scout.Plugins.Core.Reports.Scheduling;

namespace Scout.Explorer.Modules.Reports.ReportScheduler.Wizard
{
	public class NeverTimeSettingsViewModel : WizardPageViewModelBase
	{
		private readonly SchedulerWizardContext _context;

		/// <summary>
		/// Each property is stored as a validity flag plus a plain value, so clearing a property
		/// leaves its last value in the field.
		/// </summary>
		private bool _isBeginDateTimeValid;
		private DateTime _beginDateTime;
		private bool _isEndDateTimeValid;
		private DateTime _endDateTime;

		public DateTime? BeginDateTime
		{
			get { return _isBeginDateTimeValid ? _beginDateTime : (DateTime?)null; }
			set
			{
				_isBeginDateTimeValid = value != null;
				if (value != null)
				{
					_beginDateTime = (DateTime)value;
					if (_endDateTime < _beginDateTime)
					{
						// End moves to begin's day at the later time of day: begin day 5 14:00
						// against end day 3 09:00 gives end day 5 14:00.
						var time = _beginDateTime.TimeOfDay > _endDateTime.TimeOfDay
							? _beginDateTime.TimeOfDay
							: _endDateTime.TimeOfDay;
						EndDateTime = _beginDateTime.Date.Add(time);
					}
				}

        RaisePropertyChanged(() => BeginDateTime);
        RaisePropertyChanged(() => IsValid);
      }
		}

		public DateTime? EndDateTime
		{
			get { return _isEndDateTimeValid ? _endDateTime : (DateTime?)null; }
			set
			{
				_isEndDateTimeValid = value != null;
				if (value != null)
				{
					_endDateTime = (DateTime)value;
					if (_beginDateTime > _endDateTime)
					{
						// Begin takes end's day at the earlier time of day, so the nested
						// BeginDateTime call finds no conflict and stops.
						var time = _beginDateTime.TimeOfDay < _endDateTime.TimeOfDay
							? _beginDateTime.TimeOfDay
							: _endDateTime.TimeOfDay;
						BeginDateTime = _endDateTime.Date.Add(time);
					}
				}

				RaisePropertyChanged(() => EndDateTime);
				RaisePropertyChanged(() => IsValid);
			}
		}

		public NeverTimeSettingsViewModel(SchedulerWizardContext context)
		{
			_isBeginDateTimeValid = true;
			_isEndDateTimeValid = true;

			_context = context;
		}

	  public sealed override void OnInit()
	  {
	    var timeSettings = _context.TimeSettings as SchedulingNeverPeriodSettings;
	    if (timeSettings == null)
	    {
	      return;
	    }

	    BeginDateTime = timeSettings.BeginDateTime;
	    EndDateTime = timeSettings.EndDateTime;
	  }

	  public sealed override bool ApplyPageChanges()
		{
			var timeSettings = _context.TimeSettings as SchedulingNeverPeriodSettings;
			if (timeSettings == null)
			{
				return false;
			}

			if (BeginDateTime != null && EndDateTime != null)
			{
				if (BeginDateTime > EndDateTime)
				{
					var temp = EndDateTime;
					EndDateTime = BeginDateTime;
					BeginDateTime = temp;
				}
			}

			// The fields are written even when a property was cleared, so the last stored value is
			// saved, or DateTime.MinValue if none was ever set.
			timeSettings.BeginDateTime = _beginDateTime;
			timeSettings.EndDateTime = _endDateTime;

			return true;
		}

		public override bool IsValid
		{
			get { return base.IsValid && _isBeginDateTimeValid && _isEndDateTimeValid; }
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

        if (columnName == GetPropertyName(() => BeginDateTime) &&
					!_isBeginDateTimeValid)
				{
					return Resources.OneTimeSettingsViewModel_ValueMustBeDeclared;
				}

				if (columnName == GetPropertyName(() => EndDateTime) &&
					!_isEndDateTimeValid)
				{
					return Resources.OneTimeSettingsViewModel_ValueMustBeDeclared;
				}

				return null;
			}
		}
	}
}
