using System;

namespace Scout.Plugins.Core.DomainObjectCustomData
{
    /// <summary>
    /// Модель, описывает запрос клиента на получение настроек компании
    /// </summary>
    public class CompanyCustomDataRequest
    {
        public int CompanyId { get; set; }
        public Guid CustomDataType { get; set; }

        /// <summary>
        /// Если да, то данные будут выбраны из ближайшей компании, в иерархии групп
        /// </summary>
        public bool InheritData { get; set; }
    }
}
