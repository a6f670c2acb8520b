namespace Scout.Plugins.Core.TerminalGateway
{
    /// <summary>
    /// Terminal totals for all gateways; HasResult tells a real count from a failed reply.
    /// </summary>
    public class GatewaysCountingInfoDto
    {
        public long TotalTerminalsCount { get; private set; }

        public long TerminalsOnlineCount { get; private set; }

        public bool HasResult { get; private set; }

        public GatewaysCountingInfoDto(long totalTerminalsCount, long terminalsOnlineCount)
        {
            TotalTerminalsCount = totalTerminalsCount;
            TerminalsOnlineCount = terminalsOnlineCount;
            HasResult = true;
        }

        /// <summary>
        /// Used only by CreateFailedResponse, so the counts stay zero there.
        /// </summary>
        private GatewaysCountingInfoDto()
        {
        }

        /// <summary>
        /// A failed reply has HasResult false and both counts zero, so callers should check
        /// HasResult before reading the counts.
        /// </summary>
        public static GatewaysCountingInfoDto CreateFailedResponse()
        {
            return new GatewaysCountingInfoDto { HasResult = false };
        }
    }
}
