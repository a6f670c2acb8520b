/*
 * Writes a ViewSetting in the version 3 layout: the Version number first, then each property in
 * the order ReadV3 reads them back.
 */
using Scout.Infrastructure.Serialization;
using Scout.Infrastructure.Client.Settings;

namespace Scout.Plugins.Core.Client.Settings.ViewSettings {
	public sealed class ViewSettingWriter: ICustomWriter<ViewSetting>, ICustomWriter<ISetting> {
		public void Write( SerializationStream stream, ViewSetting settings ) {
			stream.Write( Version );
			stream.Write( settings.IsSpeedPrecision );
			stream.Write( settings.HideUnitsAfterTrackShowed );
			stream.Write( settings.IsUnitsGroupingEnabled );
			stream.Write( settings.GroupingMinUnitsCount );
			stream.Write( settings.UnitDensityLevel );
			stream.Write( settings.IsUnitsLayerAnimated );
			stream.Write( settings.MaximalAnimationIntervalSeconds );
			stream.Write( settings.OnlineDataRequestIntervalSeconds );
			stream.Write( settings.IconsGlobalScale );
			stream.Write( settings.PreserveUILayout );
		}

		public void Write( SerializationStream stream, ISetting data ) {
			// Anything that is not a ViewSetting becomes null through the as cast, and the first
			// property read then throws NullReferenceException.
			Write( stream, data as ViewSetting );
		}

		/// <summary>
		/// This number must change together with the written field sequence and a matching reader
		/// branch.
		/// </summary>
		public const int Version = 3;
	}
}
