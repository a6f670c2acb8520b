/*
 * One table row of the FDS report, used alike for unit rows, day rows and summary rows. Every
 * measured value is a string, so numbers arrive already formatted and no arithmetic happens on
 * them here.
 */
using System;

namespace Scout.Plugins.Core.CoreReports.Fds
{
	public class FdsRow
	{
		/// <summary>
		/// The unit id and time span tied to the row for interaction, next to a separate row id
		/// string.
		/// </summary>
		public string InteractionUnitId { get; set; }
		public DateTime InteractionBeginDateTime { get; set; }
		public DateTime InteractionEndDateTime { get; set; }
		public string UnitName { get; set; }
		public string RowIdForInteraction { get; set; }
		public string UnitDescription { get; set; }
		public string Drivers { get; set; }
		public string FuelingsCount { get; set; }
		public string FuelingsVolume { get; set; }
		public string DefuelingsCount { get; set; }
		public string DefuelingsVolume { get; set; }
		public string EngineOnTime { get; set; }
		public string EngineOffTime { get; set; }
		public string BeginFuelBalance { get; set; }
		public string EndFuelBalance { get; set; }
		/// <summary>
		/// Whole-period totals: fact mileage, motor hours and consumption, then consumption by
		/// norms. Anything bound to these names must match the Summory spelling.
		/// </summary>
		public string SummoryFactMileage { get; set; }
		public string SummoryFactMotohours { get; set; }
		public string SummoryFactConsumptionAll { get; set; }
		public string SummoryFactConsumption100Km { get; set; }
		public string SummoryFactConsumptionLiterPerHours { get; set; }
		public string SummoryByNormsConsumptionAll { get; set; }
		public string SummoryByNormsConsumptionLiterPerHours { get; set; }
		/// <summary>
		/// In-move and idling each split fact values from by-norms values, with rate units of per
		/// 100 km for in-move and per hour for idling. In-break has fact values only, including
		/// mileage.
		/// </summary>
		public string InMoveFactMotohours { get; set; }
		public string InMoveFactConsumptionAll { get; set; }
		public string InMoveFactConsumption100Km { get; set; }
		public string InMoveByNormsConsumptionAll { get; set; }
		public string InMoveByNormsConsumption100Km { get; set; }
		public string IdlingFactMotohours { get; set; }
		public string IdlingFactConsumptionAll { get; set; }
		public string IdlingFactConsumptionLiterPerHours { get; set; }
		public string IdlingByNormsConsumptionAll { get; set; }
		public string IdlingByNormsConsumptionLiterPerHours { get; set; }
		public string InBreakFactMileage { get; set; }
		public string InBreakFactMotohours { get; set; }
		public string InBreakFactConsumptionAll { get; set; }
		public string InBreakFactConsumption100Km { get; set; }
		public string InBreakFactConsumptionLiterPerHours { get; set; }
	}
}
