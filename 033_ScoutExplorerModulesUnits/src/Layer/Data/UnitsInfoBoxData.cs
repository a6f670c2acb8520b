/*
 * Holds display values for a unit's info box, most of them as preformatted strings, and pairs an
 * info box view model with its id and screen point.
 */
using System;

namespace Scout.Explorer.Modules.Units.Layer.Data
{
	public class UnitInfoBoxData
	{
		public int UnitId { get; set; }
		public Guid GroupId { get; set; }
		public string UnitName { get; set; }
		public string StateNumber { get; set; }
		public string LastMessageDateTime { get; set; }
		public string Speed { get; set; }
		public string Driver { get; set; }
		public string Address { get; set; }
		public bool? IsMotorEnabled { get; set; }
        public double? FuelLevel { get; set; }
	}

	/// <summary>
	/// Links an info box view model to an id and a screen point.
	/// </summary>
	class UnitInfoboxItem
	{
		public int Id { get; set; }
		public UnitInfoboxViewModel Infobox { get; set; }
		public System.Windows.Point Location { get; set; }
	}
}
