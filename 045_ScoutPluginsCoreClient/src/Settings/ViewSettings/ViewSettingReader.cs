/*
 * Reads a ViewSetting from a stream that begins with a version number, then dispatches to the
 * reader for that layout. Versions 1 to 3 share one field order. Version 2 appends
 * PreserveUILayout, and version 3 also inserts UnitDensityLevel after GroupingMinUnitsCount.
 * Fields missing from older layouts get fixed values instead of being read.
 */
using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.Client.Settings.ViewSettings {
	public sealed class ViewSettingReader : ICustomReader< ViewSetting > {
		public ViewSetting Read( DeserializationStream stream ) {
			int version = stream.ReadInt32();

			if (version == 1)
				return ReadV1(stream);

			if( version == 2 )
				return ReadV2( stream );

			if( version == 3 )
				return ReadV3( stream );

			// Any other version, including newer ones, throws SerializationException with the
			// number in its message, for example version=4.
			throw new System.Runtime.Serialization.SerializationException( string.Format( "version={0}", version ) );
		}

		private ViewSetting ReadV1( DeserializationStream stream ) {
			// Object initializer members run top to bottom, so this order is the stream order;
			// moving a line changes which bytes land in which property.
			return new ViewSetting {
				IsSpeedPrecision = stream.ReadBoolean(),
				HideUnitsAfterTrackShowed = stream.ReadBoolean(),
				IsUnitsGroupingEnabled = stream.ReadBoolean(),
				GroupingMinUnitsCount = stream.ReadInt32(),
				UnitDensityLevel = 1,
				IsUnitsLayerAnimated = stream.ReadBoolean(),
				MaximalAnimationIntervalSeconds = stream.ReadInt32(),
				OnlineDataRequestIntervalSeconds = stream.ReadInt32(),
				IconsGlobalScale = stream.ReadInt32(),
				PreserveUILayout = true,
			};
		}

		private ViewSetting ReadV2( DeserializationStream stream ) {
			return new ViewSetting {
				IsSpeedPrecision = stream.ReadBoolean(),
				HideUnitsAfterTrackShowed = stream.ReadBoolean(),
				IsUnitsGroupingEnabled = stream.ReadBoolean(),
				GroupingMinUnitsCount = stream.ReadInt32(),
				UnitDensityLevel = 1,
				IsUnitsLayerAnimated = stream.ReadBoolean(),
				MaximalAnimationIntervalSeconds = stream.ReadInt32(),
				OnlineDataRequestIntervalSeconds = stream.ReadInt32(),
				IconsGlobalScale = stream.ReadInt32(),
				PreserveUILayout = stream.ReadBoolean(),
			};
		}

		private ViewSetting ReadV3( DeserializationStream stream ) {
			// Same as version 2, except that UnitDensityLevel is read as an Int32 here instead of
			// being fixed at 1.
			return new ViewSetting {
				IsSpeedPrecision = stream.ReadBoolean(),
				HideUnitsAfterTrackShowed = stream.ReadBoolean(),
				IsUnitsGroupingEnabled = stream.ReadBoolean(),
				GroupingMinUnitsCount = stream.ReadInt32(),
				UnitDensityLevel = stream.ReadInt32(),
				IsUnitsLayerAnimated = stream.ReadBoolean(),
				MaximalAnimationIntervalSeconds = stream.ReadInt32(),
				OnlineDataRequestIntervalSeconds = stream.ReadInt32(),
				IconsGlobalScale = stream.ReadInt32(),
				PreserveUILayout = stream.ReadBoolean(),
			};
		}
	}
}
