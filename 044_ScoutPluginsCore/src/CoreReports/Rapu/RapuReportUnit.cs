namespace Scout.Plugins.Core.CoreReports.Rapu
{
	using Infrastructure.Geo;

	/// <summary>
	/// The fleet analysis report unit.
	/// </summary>
	public class RapuReportUnit
	{
		#region Constructors

		/// <summary>
		/// Each field holds text that is ready to display, so values arrive already formatted and
		/// are not parsed or summed here.
		/// </summary>
		public RapuReportUnit()
		{
		}

		#endregion Constructors

		#region Properties

		/// <summary>
		/// Gets the number of the unit.
		/// </summary>
		/// <value>The displayed unit number.</value>
		public string UnitNumber { get; set; }

		/// <summary>
		/// Gets the region of the unit.
		/// </summary>
		/// <value>The displayed unit region.</value>
		public string Region { get; set; }

		/// <summary>
		/// Gets the basing city of the unit.
		/// </summary>
		/// <value>The displayed unit basing city.</value>
		public string BasingCity { get; set; }

		/// <summary>
		/// Gets the department of the unit.
		/// </summary>
		/// <value>The displayed unit department.</value>
		public string Department { get; set; }

		/// <summary>
		/// Gets the driver of the unit.
		/// </summary>
		/// <value>The displayed unit driver.</value>
		public string Driver { get; set; }

		/// <summary>
		/// Gets the description of the unit.
		/// </summary>
		/// <value>The displayed unit description.</value>
		public string Description { get; set; }

		/// <summary>
		/// Gets the unit brand.
		/// </summary>
		/// <value>The displayed unit brand.</value>
		public string UnitBrand { get; set; }

		/// <summary>
		/// Gets the unit model.
		/// </summary>
		/// <value>The displayed unit model.</value>
		public string UnitModel { get; set; }

		/// <summary>
		/// Gets the GOS number of the unit.
		/// </summary>
		/// <value>The displayed unit GOS number.</value>
		public string GosNumber { get; set; }

		/// <summary>
		/// Gets the title of the unit.
		/// </summary>
		/// <value>The displayed unit title.</value>
		public string UnitTitle { get; set; }

		/// <summary>
		/// Gets the garage number of the unit.
		/// </summary>
		/// <value>The displayed unit garage number.</value>
		public string GarageNumber { get; set; }

		/// <summary>
		/// Gets the wehicle identification number of the unit.
		/// </summary>
		/// <value>The displayed unit wehicle identification number.</value>
		public string Vin { get; set; }

		/// <summary>
		/// Gets the terminal type(code).
		/// </summary>
		/// <value>The displayed unit terminal type.</value>
		public string TerminalType { get; set; }

		/// <summary>
		/// Gets the terminal number.
		/// </summary>
		/// <value>The displayed unit terminal number.</value>
		public string TerminalNumber { get; set; }

		/// <summary>
		/// Gets the GSM SIM number.
		/// </summary>
		/// <value>The displayed unit GSM SIM number.</value>
		public string SimNumber { get; set; }

		/// <summary>
		/// Gets the horse power.
		/// </summary>
		/// <value>The displayed unit horse power.</value>
		public string UnitHorsePower { get; set; }

		/// <summary>
		/// Gets the unit issued year.
		/// </summary>
		/// <value>The displayed unit issued year.</value>
		public string UnitIssueYear { get; set; }

		/// <summary>
		/// Gets the actual running status.
		/// </summary>
		/// <value>The actual running status.</value>
		public string ActualStatus { get; set; }

		/// <summary>
		/// Gets the planned status of working/inactive.
		/// </summary>
		/// <value>The planned status of working or inactive.</value>
		public string HalfYearPlannedStatus { get; set; }
		
		/// <summary>
		/// Gets the local unit time.
		/// </summary>
		/// <value>The local unit time.</value>
		public string LocalUnitTime { get; set; }

		/// <summary>
		/// Gets the name of contact.
		/// </summary>
		/// <value>The name of contact.</value>
		public string ContactName { get; set; }

		/// <summary>
		/// Gets the previous communication date.
		/// </summary>
		/// <value>The previous communication date.</value>
		public string PreviousCommunicationDate { get; set; }

		/// <summary>
		/// Gets the total mileage.
		/// </summary>
		/// <value>The total mileage.</value>
		public string TotalMileage { get; set; }

		/// <summary>
		/// Gets the mileage for current period.
		/// </summary>
		/// <value>The mileage for the current period.</value>
		public string PeriodMileage { get; set; }

		/// <summary>
		/// Gets the motohours.
		/// </summary>
		/// <value>The motohours.</value>
		public string Motohours { get; set; }

		/// <summary>
		/// Gets the mileage at working hours.
		/// </summary>
		/// <value>The mileage at working hours.</value>
		public string MileageAtWorkingHours { get; set; }

		/// <summary>
		/// Gets the working hours usage percentage.
		/// </summary>
		/// <value>The working hours usage percentage.</value>
		public string WorkingHoursUsagePercentage { get; set; }

		/// <summary>
		/// Gets the downtime days count.
		/// </summary>
		/// <value>The downtime days count.</value>
		public string DowntimeDaysCount { get; set; }

		/// <summary>
		/// Gets the downtime days count at weekdays working time.
		/// </summary>
		/// <value>The downtime days count at weekdays working time.</value>
		public string DowntimeDaysCountAtWeekdaysWorkingTime { get; set; }

		/// <summary>
		/// Gets the weekend mileage.
		/// </summary>
		/// <value>The weekend mileage.</value>
		public string WeekendMileage { get; set; }

		/// <summary>
		/// Gets the indicator value which shows us if unit has fuel sensor.
		/// </summary>
		public string HasFuelSensor { get; set; }

		/// <summary>
		/// Gets the maximum speed.
		/// </summary>
		/// <value>The maximum speed.</value>
		public string MaximumSpeed { get; set; }

		/// <summary>
		/// Gets the remarks.
		/// </summary>
		/// <value>The remarks.</value>
		public string Remarks { get; set; }

		/// <summary>
		/// Gets the mileage in saturday.
		/// </summary>
		public string MileageInSaturday { get; set; }

		/// <summary>
		/// Gets the mileage in sunday.
		/// </summary>
		public string MileageInSunday { get; set; }

		#endregion Properties
	}
}
