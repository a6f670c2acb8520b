/*
 * Carries two visibility flags for controller state events, set at construction and changeable
 * afterward.
 */
using System;

namespace Scout.Explorer.Modules.GeoZones.Controller
{
	public class GeoZonesControllerStateEventArgs : EventArgs
	{
		public GeoZonesControllerStateEventArgs(bool isVisible, bool isZonesVisible)
		{
			IsVisible = isVisible;
			IsZonesVisible = isZonesVisible;
		}

		public bool IsVisible
		{
			get;
			set;
		}

		public bool IsZonesVisible
		{
			get;
			set;
		}
	}
}
