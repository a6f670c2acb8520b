/*
 * Read-only accessors for the performance multipliers over a property container; a null container
 * is replaced, so the getters always have one to read.
 */
using Scout.Platform.Library;

namespace Scout.Plugins.Core.Client.Reports.Metadata
{
	public sealed class ReportMetadataView
	{
		public readonly PropertyContainer Properties;

		public ReportMetadataView(PropertyContainer properties) { Properties = properties ?? new PropertyContainer(null); }

		public double? RawDataPerformanceMultiplier { get { return Properties.GetDouble(ReportMetadataKeys.RawDataPerformanceMultiplier); } }

		public double? ComputedDataPerformanceMultiplier { get { return Properties.GetDouble(ReportMetadataKeys.ComputedDataPerformanceMultiplier); } }

		/// <summary>
		/// Passes this view's own container to a new editor.
		/// </summary>
		public ReportMetadataEditor ToEditor() { return new ReportMetadataEditor(Properties); }
	}
}
