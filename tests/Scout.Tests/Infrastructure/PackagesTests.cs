using System;
using System.Collections.Generic;
using Scout.Infrastructure;
using Scout.Infrastructure.Plugins;
using Scout.Infrastructure.Plugins.Packages;
using Xunit;

namespace Scout.Tests.Infrastructure
{
    /// <summary>
    /// The plugin life cycle the client packages manager drives: every plugin goes through plug,
    /// start, stop and unplug, whatever state the manager starts from.
    /// </summary>
    public class PackagesTests
    {
        private sealed class RecordingPlugin : IPlugin
        {
            public readonly List<string> Calls = new List<string>();

            public void Plug() { Calls.Add("Plug"); }

            public void UnPlug() { Calls.Add("UnPlug"); }

            public void Start() { Calls.Add("Start"); }

            public void Stop() { Calls.Add("Stop"); }
        }

        private static ClientPackagesManager CreateManager(IPlugin plugin)
        {
            var packageInfo = new PackageInfo { PackageId = new ScoutId(Guid.NewGuid(), new ScoutVersion(1)) };
            return new ClientPackagesManager(Guid.NewGuid(), null, new[] { new Package(packageInfo, new[] { plugin }) });
        }

        [Fact]
        public void StartPlugins_PlugsAndStartsAnUnpluggedPlugin()
        {
            var plugin = new RecordingPlugin();

            CreateManager(plugin).StartPlugins();

            Assert.Equal(new[] { "Plug", "Start" }, plugin.Calls);
        }

        [Fact]
        public void UnplugPlugins_StopsAndUnplugsAStartedPlugin()
        {
            var plugin = new RecordingPlugin();
            var manager = CreateManager(plugin);
            manager.PlugPlugins();
            manager.StartPlugins();
            plugin.Calls.Clear();

            manager.UnplugPlugins();

            Assert.Equal(new[] { "Stop", "UnPlug" }, plugin.Calls);
        }
    }
}
