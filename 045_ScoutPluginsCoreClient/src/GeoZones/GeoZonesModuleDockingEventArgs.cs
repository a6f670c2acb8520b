/*
 * Event data naming a docking place and a custom docking host identifier.
 */
using System;

namespace Scout.Plugins.Core.Client.GeoZones
{
    public class GeoZonesModuleDockingEventArgs: EventArgs
    {
        public string DockingPlace { get; set; }
        public Guid CustomDockingHostId { get; set; }
    }
}
