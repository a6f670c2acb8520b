/*
 * Holds one immutable record of a driver's session on a unit, with display strings for the begin
 * and end dates kept alongside the DateTime values. The caller sets the strings and the values
 * separately, and nothing here checks that they agree.
 */
using System;

namespace Scout.Plugins.Core.Client.Explorer.Drivers
{
	public sealed class DriverUnitSessionViewModel
	{
		private readonly string _unitName;
		private readonly string _stateNumber;
		private readonly string _beginDate;
		private readonly string _endDate;
		private readonly DateTime _beginDateValue;
		private readonly DateTime _endDateValue;

		public DriverUnitSessionViewModel(string unitName, string stateNumber, string beginDate, string endDate, DateTime beginDateValue, DateTime endDateValue)
		{
			_unitName = unitName;
			_stateNumber = stateNumber;
			_beginDate = beginDate;
			_endDate = endDate;
			_beginDateValue = beginDateValue;
			_endDateValue = endDateValue;
		}

		public string UnitName
		{
			get { return _unitName; }
		}

		public string StateNumber
		{
			get { return _stateNumber; }
		}

		public string BeginDate
		{
			get { return _beginDate; }
		}

		public string EndDate
		{
			get { return _endDate; }
		}

		public DateTime BeginDateValue
		{
			get { return _beginDateValue; }
		}

		public DateTime EndDateValue
		{
			get { return _endDateValue; }
		}
	}
}
