using System;

namespace Scout.Plugins.Core.TerminalGateway.Tasks.CoreTasks
{
    /// <summary>
    /// Fixed type identifiers used as keys for choosing the per-type converters. They travel in the
    /// stream, so changing a value breaks the exchange with existing peers.
    /// </summary>
    public static class CoreGatewayTaskType
    {
        /// <summary>
        /// Терминальный фильтр
        /// </summary>
        public static readonly Guid TerminalFilterTask = new Guid("18847A19-DEEF-455C-A5B5-7E0160F6B865");
        /// <summary>
        /// Задача на работу с портами
        /// </summary>
        public static readonly Guid PortsTask = new Guid("118B42A3-C6ED-438F-A885-2399C8A33864");
        /// <summary>
        /// Задача на работу с трансляциями
        /// </summary>
        public static readonly Guid TranslationsTask = new Guid("FE124DAD-13F6-4ACF-B662-ABF239A69838");
    }
}
