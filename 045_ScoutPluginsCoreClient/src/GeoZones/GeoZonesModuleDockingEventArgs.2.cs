using System;

namespace Scout.Plugins.Core.Client.GeoZones
{
    /// <summary>
    /// Аргументы для события <see cref="GeoZonesModule.DockingToChanged"/>.
    /// </summary>
    public class GeoZonesModuleDockingEventArgs : EventArgs
    {
        /// <summary>
        /// Место куда пристыковывается панель.
        /// </summary>
        public string DockingPlace { get; set; }

        /// <summary>
        /// Если стыковка идет к пользовательскому значку, то его идентификатор.
        /// </summary>
        public Guid CustomDockingHostId { get; set; }
    }
}
