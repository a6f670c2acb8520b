namespace Scout.Plugins.Core.DomainObjectCustomData
{
    /// <summary>
    /// Модель данных настроек компании, готовая к передаче клиенту
    /// </summary>
    public class CompanyCustomDataDto : CustomDataDto
    {
        /// <summary>
        /// Имя компании, для которой был сделан запрос
        /// </summary>
        public string RequestCompanyName { get; set; }

        /// <summary>
        /// Имя компании, из которой выбраны данные.
        /// Будет отличаться от <see cref="RequestCompanyName"/>, если были унаследованы данные
        /// </summary>
        public string ResponseCompanyName { get; set; }
    }
}
