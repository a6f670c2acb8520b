namespace Scout.Plugins.Core.Client.Manager.Gateways.GatewayInstance
{
    /// <summary>
    /// Column ids of the gateway terminals grid. A plain column binds to the property of
    /// <see cref="GatewayTerminalViewModel"/> its id names; a template column's id is its sort
    /// member and names its "{id}ColumnCellTemplate" resource.
    /// </summary>
    public static class TerminalColumns
    {
        public const string Status = nameof(GatewayTerminalViewModel.Status);
        // The status column sorts by NavState + "Text", the row's StatusText.
        public const string NavState = nameof(GatewayTerminalViewModel.Status);
        public const string SerialId = nameof(GatewayTerminalViewModel.SerialId);
        public const string UnitName = nameof(GatewayTerminalViewModel.UnitName);
        public const string ProtocolName = nameof(GatewayTerminalViewModel.ProtocolCode);
        public const string FirmwareVersion = nameof(GatewayTerminalViewModel.FirmwareVersion);
        public const string ConnectionTime = nameof(GatewayTerminalViewModel.ConnectionDateTime);
        public const string TerminalTime = nameof(GatewayTerminalViewModel.LastMessageTime);
        public const string ServerTime = nameof(GatewayTerminalViewModel.NavigationTime);
        public const string Ns = nameof(GatewayTerminalViewModel.Satellite);
        public const string PowerExtSource = nameof(GatewayTerminalViewModel.Power);
        public const string Speed = nameof(GatewayTerminalViewModel.Speed);
        public const string SimNumber = nameof(GatewayTerminalViewModel.SimNumber);
        // The row has no property of these two names.
        public const string GpsStatus = "GpsStatus";
        public const string StatusValues = "StatusValues";
    }
}
