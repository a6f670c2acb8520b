using System;

using Scout.Infrastructure.Authorization;

namespace Scout.Plugins.Core.TerminalGateway
{
    /// <summary>
    /// Данные описывающее шлюз
    /// </summary>
    public class GatewayDto
    {
        /// <summary>
        /// Id шлюза.
        /// </summary>
        public Int32 Id { get; set; }

        /// <summary>
        /// Логин шлюза.
        /// </summary>
        public string Login { get; set; }

        /// <summary>
        /// Описание шлюза.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Дата создания записи.
        /// </summary>
        public DateTime CreatedDate { get; set; }

        /// <summary>
        /// Название шлюза.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// This is a public field, not a property, so serialization or binding code that only looks
        /// at properties will not see it.
        /// </summary>
        public Boolean EnableAutoUpdateFirmware;

        /// <summary>
        /// Включена ли учетка.
        /// </summary>
        public bool IsEnabled { get { return true; } }

        /// <summary>
        /// Тип аккаутна
        /// </summary>
        public AccountType AccountType { get { return AccountType.Gateway; } }
    }
}
