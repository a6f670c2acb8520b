/*
 * Event arguments that carry whether the geocoding search is visible; the flag is set once in the
 * constructor and is readonly afterward.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using Scout.Infrastructure.Geo;


namespace Scout.Explorer.Modules.Map.MapArea
{
	public sealed class OnGeocodingSearchVisibleChangedArgs : EventArgs
	{
		public readonly bool IsGeocodingSearchVisible;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public OnGeocodingSearchVisibleChangedArgs(bool isGeocodingSearchVisible)
		{
			XI7o9RRkw1I6Plj98o.aiaawKLbNOQOxRpMCf.VhRB13rzVk2HF();
			IsGeocodingSearchVisible = isGeocodingSearchVisible;
		}
	}
}
