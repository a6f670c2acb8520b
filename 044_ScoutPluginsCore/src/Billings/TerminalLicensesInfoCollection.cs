using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.Billings
{
    /// <summary>
    /// Описывает коллекцию терминалов с информацией о состоянии лицензий
    /// </summary>
    public class TerminalLicensesInfoCollection
    {
        /// <summary>
        /// Информация о лицензиях
        /// </summary>
        public TerminalLicensesInfo[] LicenseInfos { get; set; }
    }
}
