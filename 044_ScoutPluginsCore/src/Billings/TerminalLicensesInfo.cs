using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.Billings
{
    /// <summary>
    /// Описывает информацию о состоянии лицензий профиля
    /// </summary>
    public class TerminalLicensesInfo
    {
        /// <summary>
        /// Идентификатор профиля
        /// </summary>
        public int TerminalId { get; set; }

        /// <summary>
        /// Список типов лицензий
        /// </summary>
        public LicenseInfoType[] LicenseTypes { get; set; }
    }
}
