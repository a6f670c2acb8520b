/*
 * Reads firmware recommendations and auto-update rule sets from the terminal auto-update HTTP
 * service through one ScoutHttpProxy. The constructor registers the binary reader and writer for
 * both result types, so the Get calls can decode the service's responses with
 * TerminalAutoUpdateReader.
 */
using Scout.Infrastructure.Net.ScoutHttp;
using Scout.Plugins.Core.Terminals.AutoUpdate.Dto;
using Scout.Plugins.Core.Terminals.AutoUpdate.Serialization;

namespace Scout.Plugins.Core.Terminals.AutoUpdate
{
    public class HttpTerminalAutoUpdateRepository : ITerminalAutoUpdateRepository
    {
        private readonly ScoutHttpProxy _proxy;

        public HttpTerminalAutoUpdateRepository(ScoutHttpConnection connection)
        {
            _proxy = new ScoutHttpProxy(connection,
                ScoutHttpUriHelper.CreateBaseServiceUri(ScoutHttpUriHelper.TerminalAutoUpdatesBase), false);

            var reader = new TerminalAutoUpdateReader();
            var writer = new TerminalAutoUpdateWriter();

            // One reader and one writer instance serve both types, since each class implements the
            // interface for every DTO.
            _proxy.RegisterCustomSerialization<FirmwareDto>(writer, reader);
            _proxy.RegisterCustomSerialization<TerminalAutoUpdatesDto>(writer, reader);
        }

        public FirmwareDto GetRecommendedVersion()
        {
            return _proxy.Get<FirmwareDto>(ScoutHttpUriHelper.CreateReadOnlyMethodUri("getrecommendedfirmware"));
        }

        public TerminalAutoUpdatesDto GetAllTerminalAutoUpdates()
        {
            return _proxy.Get<TerminalAutoUpdatesDto>(ScoutHttpUriHelper.CreateReadOnlyMethodUri("getallterminalautoupdates"));        
        }
    }
}
