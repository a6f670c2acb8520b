/*
 * Plugin entry point whose Plug call initializes the IxvozoV7InfoController singleton; unplugging,
 * starting and stopping do nothing.
 */
using System;
using Scout.Infrastructure;
using Scout.Infrastructure.Plugins;
using Scout.Plugins.Core.Fuel.IxvoZo.V7;

namespace Scout.Plugins.Core.Fuel
{
	public sealed class FuelModule : IPlugin
	{
		public ScoutId GetId()
		{
			// Builds a new ScoutId on each call from a constant GUID.
			return new ScoutId(new Guid("{B6A9E691-9A39-44DD-81E5-7CFF8B041235}"), VersionHelper.CurrentAssemblyVersion);
		}

		public void Plug()
		{
			IxvozoV7InfoController.Instance.Init();
		}
		public void UnPlug()
		{
		}
		public void Start()
		{
		}
		public void Stop()
		{
		}
	}
}
