/*
 * Short device record returned by device search, with scope settings next to its identity fields.
 */
namespace Scout.Plugins.Core.Configurator
{
    public class DeviceInfoLight
    {
        public enum ConfiguratorScopeFlag : byte
        {
            Unknown = 0,
            AutoAddCompany = 1,
            NotAutoAddCompany = 2,
            /// <summary>
            /// Both is the bitwise OR of the two flags, 1 | 2 = 3, so a bitwise AND with either
            /// flag is non-zero for Both.
            /// </summary>
            Both = AutoAddCompany | NotAutoAddCompany,
        }

        public int TerminalId { get; set; }

		public string SerialId { get; set; }
		
		public byte? DeviceType { get; set; }

		public string FirmwareVersion { get; set; }

        public bool IsCompanyAssigned { get; set; }

        public ConfiguratorScopeFlag ScopeFlag { get; set; }
        
        public int? ScopeId { get; set; }

        public int[] AssignedScopes { get; set; }
    }
}
