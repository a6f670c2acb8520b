/*
 * Mutable editor over a property container for the raw-data and computed-data performance
 * multipliers. Save wraps the edited container in a ReportMetadataView, and the view's ToEditor
 * goes back the other way.
 */
using Scout.Platform.Library;

namespace Scout.Plugins.Core.Client.Reports.Metadata
{
	public sealed class ReportMetadataEditor
	{
		private readonly PropertyContainerEditor _editor;

		/// <summary>
		/// With no container given, a new PropertyContainer(null) is used, so the editor never
		/// wraps null.
		/// </summary>
		public ReportMetadataEditor(PropertyContainer properties = null) { _editor = new PropertyContainerEditor(properties ?? new PropertyContainer(null)); }

		public double? RawDataPerformanceMultiplier
		{
			get { return _editor.GetDouble(ReportMetadataKeys.RawDataPerformanceMultiplier); }
			set { _editor.SetDouble(ReportMetadataKeys.RawDataPerformanceMultiplier, value, 1); }
		}

		public double? ComputedDataPerformanceMultiplier
		{
			get { return _editor.GetDouble(ReportMetadataKeys.ComputedDataPerformanceMultiplier); }
			set { _editor.SetDouble(ReportMetadataKeys.ComputedDataPerformanceMultiplier, value, 1); }
		}

		public ReportMetadataView Save() { return new ReportMetadataView(_editor.ToContainer()); }
	}
}
