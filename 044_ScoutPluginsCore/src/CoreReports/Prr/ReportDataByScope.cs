/*
 * Mileage figures for one scope, split between payment roads and remaining roads, with a
 * percentage share for each and a cost.
 */
namespace Scout.Plugins.Core.CoreReports.Prr
{
	public class ReportDataByScope
	{
		public string ScopeName { get; set; }

		public double MileageOnPaymentRoad { get; set; }

		public double MileageOnRemainingRoad { get; set; }

		public double TotalMileage { get; set; }

		public double PersentMileageOnPaymentRoad { get; set; }
		
		public double PersentMileageOnRemainingRoad { get; set; }

		public double Cost { get; set; }
	}
}
