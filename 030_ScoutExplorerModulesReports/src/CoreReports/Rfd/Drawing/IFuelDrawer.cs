/*
 * Contract for drawing fuel events on an IMap and removing the drawn events later.
 */
using System.Collections.Generic;
using Scout.Explorer.Modules.Reports.CoreReports.Rfd.MapEvents;
using Scout.Plugins.Map.Client.Map;

namespace Scout.Explorer.Modules.Reports.CoreReports.Rfd.Drawing
{
	public interface IFuelDrawer
	{
		#region Properties

        IMap Map { get; }

		#endregion

		#region Public methods and operators

		/// <summary>
		/// The returned objects can be collected and passed to RemoveFuelEvents.
		/// </summary>
		object AddFuelEvent(FuelMapEventInfo fuelEvent);

		void RemoveFuelEvents(List<object> drawedFuelEventObjects);

		#endregion
	}
}
