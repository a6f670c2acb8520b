/*
 * Transfer shape for one assembly: its names, the names of the plugin classes it contains, and its
 * raw file bytes.
 */
using System;

namespace Scout.Infrastructure.Plugins.Packages
{
	public class AssemblyDto
	{
		public string Name { get; set; }

		public string FullName { get; set; }

		public string[] PluginClassNames { get; set; }
	
		public Byte[] File { get; set; }
	}
}
