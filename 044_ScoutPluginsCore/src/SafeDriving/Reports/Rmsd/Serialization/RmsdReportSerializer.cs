/*
 * Exposes one RmsdReportWriter and one RmsdReportReader, created with this serializer, for both
 * reports and report settings.
 */
using Scout.Infrastructure.Serialization;
using Scout.Plugins.Core.Reports;
using Scout.Plugins.Core.Reports.Serialization;
using Scout.Plugins.Core.Reports.Settings;

namespace Scout.Plugins.Core.SafeDriving.Reports.Rmsd.Serialization {
	public class RmsdReportSerializer : IReportSerializer{
		public ICustomReader<IReport> GetReportReader() {
			return _reportReader;
		}

		public ICustomWriter<IReport> GetReportWriter() {
			return _reportWriter;
		}

		/// <summary>
		/// Returns the same writer object as GetReportWriter, seen through its IReportSettings
		/// interface.
		/// </summary>
		public ICustomWriter<IReportSettings> GetSettingsWriter() {
			return _reportWriter;
		}

		public ICustomReader<IReportSettings> GetSettingsReader() {
			return _reportReader;
		}

		private readonly RmsdReportWriter _reportWriter = new RmsdReportWriter();
		private readonly RmsdReportReader _reportReader = new RmsdReportReader();
	}
}
