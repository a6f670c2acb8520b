/*
 * One report row linking a road name and a time span to a scope and a unit, with its mileage and
 * cost.
 */
using System;

namespace Scout.Plugins.Core.CoreReports.Prr
{
	public class ReportDataByRoad
	{
		public string RoadName { get; set; }
		public DateTime BeginDate { get; set; }
		public DateTime EndDate { get; set; }
		public string ScopeName { get; set; }
		public string UnitName { get; set; }
		public double Mileage { get; set; }
		public double Cost { get; set; }
	}
}
