/*
 * One row of the Raps report: every displayed value is held as a string, alongside optional
 * numeric ids for region, basing city and department.
 */
namespace Scout.Plugins.Core.CoreReports.Raps
{
	public class RapsReportUnit
	{
		public string Region { get; set; }
		public string BasingCity { get; set; }
		public string Department { get; set; }
		public string UnitsCount { get; set; }
		public string UnitsWithoutMonitoring { get; set; }
		public string UnitsWithDowntime10Days { get; set; }
		public string UnitsWithoutMileage { get; set; }
		public string AverageMileageActive { get; set; }
		public string AverageMileageWorking { get; set; }
		public string AverageWorkingHoursUsagePercentage { get; set; }
		public string UnitsWithMileage500 { get; set; }
		public string UnitsWithMileage300Working { get; set; }
		public string UnitsWithUsagePercentage10Working { get; set; }
		public string UnitsWithUsagePercentage20Working { get; set; }
		public string UnitsWithoutMileage10Days { get; set; }
		public string UnitsWithoutMileage10DaysWorkingTime { get; set; }
		public string AverageWeekendMileage { get; set; }
		public string UnitsWithFuelSensor { get; set; }
		public string UnitsWithSpeeding { get; set; }

		/// <summary>
		/// These nullable ids have no matching column in the descriptor; RapsReportReader reads
		/// them after the nineteenth string and before the Saturday and Sunday values.
		/// </summary>
		public int? BasingCityId { get; set; }
		public int? RegionId { get; set; }
		public int? DepartmentId { get; set; }

		/// <summary>
		/// These two map to the descriptor's last two columns.
		/// </summary>
		public string AverageMileageInSaturday { get; set; }
		public string AverageMileageInSunday { get; set; }
	}
}
