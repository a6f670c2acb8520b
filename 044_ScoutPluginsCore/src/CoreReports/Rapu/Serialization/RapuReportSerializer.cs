/*
 * Supplies one RapuReportReader and one RapuReportWriter, both constructed with Version, for
 * reports and settings alike.
 */
namespace Scout.Plugins.Core.CoreReports.Rapu.Serialization
{
	using Scout.Plugins.Core.Reports;
	using Scout.Plugins.Core.Reports.Serialization;
	using Scout.Plugins.Core.Reports.Settings;

	public class RapuReportSerializer : IReportSerializer
	{
		/// <summary>
		/// Reader and writer share this value, so raising it makes payloads written earlier fail
		/// the reader's version check.
		/// </summary>
		public static readonly int Version = 1;

		private readonly RapuReportWriter _reportWriter = new RapuReportWriter(Version);
		private readonly RapuReportReader _reportReader = new RapuReportReader(Version);

		public Infrastructure.Serialization.ICustomReader<IReport> GetReportReader()
		{
			return this._reportReader;
		}

		public Infrastructure.Serialization.ICustomWriter<IReport> GetReportWriter()
		{
			return this._reportWriter;
		}

		/// <summary>
		/// The report writer also writes settings.
		/// </summary>
		public Infrastructure.Serialization.ICustomWriter<IReportSettings> GetSettingsWriter()
		{
			return this._reportWriter;
		}

		public Infrastructure.Serialization.ICustomReader<IReportSettings> GetSettingsReader()
		{
			return this._reportReader;
		}
	}
}
