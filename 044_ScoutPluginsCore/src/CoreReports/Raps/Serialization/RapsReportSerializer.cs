/*
 * Hands out one reader and one writer built with the same Version, serving both reports and
 * settings.
 */
namespace Scout.Plugins.Core.CoreReports.Raps.Serialization
{
	using Scout.Plugins.Core.Reports;
	using Scout.Plugins.Core.Reports.Serialization;
	using Scout.Plugins.Core.Reports.Settings;

	public class RapsReportSerializer : IReportSerializer
	{
		/// <summary>
		/// The reader rejects any payload whose leading int differs from this value.
		/// </summary>
		public static readonly int Version = 1;

		/// <summary>
		/// These instances are reused across calls rather than created per request.
		/// </summary>
		private readonly RapsReportWriter _reportWriter = new RapsReportWriter(Version);
		private readonly RapsReportReader _reportReader = new RapsReportReader(Version);

		public Infrastructure.Serialization.ICustomReader<IReport> GetReportReader()
		{
			return this._reportReader;
		}

		public Infrastructure.Serialization.ICustomWriter<IReport> GetReportWriter()
		{
			return this._reportWriter;
		}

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
