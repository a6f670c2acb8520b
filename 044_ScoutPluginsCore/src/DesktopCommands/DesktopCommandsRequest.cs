using System;

namespace Scout.Plugins.Core.DesktopCommands
{
    public class DesktopCommandsRequest
    {
        /// <summary>
        /// Минимальное время отбора и записи команд
        /// </summary>
        public DateTime? MinTimeUtc { get; set; }
    }
}
