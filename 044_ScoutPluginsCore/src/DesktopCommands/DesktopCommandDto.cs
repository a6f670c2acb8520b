using System;
using Scout.Infrastructure;

namespace Scout.Plugins.Core.DesktopCommands
{
    /// <summary>
    /// Команды для десктопных клиентов
    /// </summary>
    public class DesktopCommandDto
    {
        public Guid Id { get; set; }
        /// <summary>
        /// Тип команды
        /// </summary>
        public DesktopCommandType CommandType { get; set; }
        /// <summary>
        /// На какие именно десктопные клиенты рассылать эту команду
        /// </summary>
        public ClientApplicationType[] TargetClients { get; set; }
        /// <summary>
        /// Когда команду стоит показать. Может быть в будущем
        /// </summary>
        public DateTime BeginTimeUtc { get; set; }
    }
}
