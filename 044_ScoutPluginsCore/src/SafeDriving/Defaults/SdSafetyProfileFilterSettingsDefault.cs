/*
 * Supplies the default minimum defiance duration, TimeSpan.Zero, as one shared read-only value.
 */
using System;

namespace Scout.Plugins.Core.SafeDriving.Defaults {
	public static class SdSafetyProfileFilterSettingsDefault {
		// Фильтр дискретности (MinDefianceDuration): 0 сек.
		public static readonly TimeSpan MinDefianceDuration = TimeSpan.Zero;
	}
}
