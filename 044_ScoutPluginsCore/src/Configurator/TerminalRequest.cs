/*
 * Device search input: serial id, AutoAddCompanyName and session.
 */
namespace Scout.Plugins.Core.Configurator
{
	public class TerminalRequest
	{
		public string SerialId { get; set; }

        public string AutoAddCompanyName { get; set; }

		public string SessionId { get; set; }
	}
}
