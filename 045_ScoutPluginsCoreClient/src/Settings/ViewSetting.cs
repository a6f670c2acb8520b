/*
 * Holds the map view options as plain properties, with defaults set in the constructor. Clone is a
 * memberwise copy, and that copy is complete because every stored property is a bool or an int.
 */
using System;
using Scout.Infrastructure.Client.Settings;

namespace Scout.Plugins.Core.Client.Settings {

	public class ViewSetting : ISetting {
		public ViewSetting() {
			OnlineDataRequestIntervalSeconds = 10;
			IsUnitsLayerAnimated = false;
			IsUnitsGroupingEnabled = true;
			MaximalAnimationIntervalSeconds = 15;
			IconsGlobalScale = 1;
			GroupingMinUnitsCount = 2;
			UnitDensityLevel = 1;
			PreserveUILayout = true;
		}

		public int OnlineDataRequestIntervalSeconds {
			get;
			set;
		}

		public bool IsUnitsLayerAnimated {
			get;
			set;
		}

		public int MaximalAnimationIntervalSeconds {
			get;
			set;
		}

		public bool IsUnitsGroupingEnabled {
			get;
			set;
		}

		public int GroupingMinUnitsCount {
			get;
			set;
		}

		public int UnitDensityLevel {
			get;
			set;
		}

		public bool IsSpeedPrecision {
			get;
			set;
		}

		public string SpeedFormat {
			get {
				// With IsSpeedPrecision set, a speed of 12.34 formats as 12.3; otherwise it
				// formats as 12.
				return IsSpeedPrecision ? "{0:0.0}" : "{0:0}";
			}
		}

		public int IconsGlobalScale {
			get;
			set;
		}

		public bool HideUnitsAfterTrackShowed {
			get;
			set;
		}

		public bool PreserveUILayout {
			get; 
			set;
		}

		public ISetting Clone() {
			return (ISetting)MemberwiseClone();
		}

		public Guid SettingId {
			get {
				return Id;
			}
		}

		/// <summary>
		/// Each read builds a new Guid from the same string, so the values always compare equal.
		/// </summary>
		public static Guid Id {
			get {
				return new Guid( "918E9EAA-C8A1-4693-85EB-EFAC21E1906C" );
			}
		}
	}
}
