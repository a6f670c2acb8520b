/*
 * Wraps a gateway configuration reply. The first constructor marks success and stores the config
 * and timestamp. The error constructor sets only the failure flag and text, which leaves Config
 * null and the timestamp at default(DateTime).
 */
namespace Scout.Plugins.Core.TerminalGateway.Tasks
{
    using System;

    using Scout.Infrastructure.Serialization;

    public class GatewayConfigResponse
    {
        public GatewayConfig Config { get; private set; }

        public DateTime ResponseAppServerTimeStampUtc { get; private set; }

        public bool Success { get; private set; }

        public string ErrorText { get; private set; }
        
        public GatewayConfigResponse(GatewayConfig config, DateTime responseTimestampUtc)
        {
            this.Config = config;
            this.ResponseAppServerTimeStampUtc = responseTimestampUtc;
            this.Success = true;
            ErrorText = null;
        }

        public GatewayConfigResponse(string errorText)
        {
            this.Success = false;
            this.ErrorText = errorText;
        }  
    }
}
