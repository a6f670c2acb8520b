using Scout.Infrastructure.Client;
using Scout.Licensing.Infrastructure;
using Scout.Plugins.Core.Licensing;
using System;

namespace Scout.Plugins.Core.Client.Manager.Licensing.Models
{
    /// <summary>
    /// Модель-представления лицензии.
    /// </summary>
    public class LicenseViewModel : ViewModelBase
    {
        /// <summary>
        /// Идентификатор лицензии.
        /// </summary>
        public Guid LicenseId { get; private set; }

        /// <summary>
        /// Идентификатор компании-поставщика.
        /// </summary>
        public Guid CompanyId { get; private set; }

        /// <summary>
        /// Идентификатор привязки.
        /// </summary>
        public Guid BindingId { get; private set; }

        /// <summary>
        /// Версия привязки.
        /// </summary>
        public int BindingVersion { get; private set; }

        /// <summary>
        /// Статус лицензии.
        /// </summary>
        public LicenseStatusViewModel LicenseStatus { get; private set; }

        /// <summary>
        /// Статус привязки.
        /// </summary>
        public LicenseStatusViewModel BindingStatus { get; private set; }

        /// <summary>
        /// Идентификатор типа лицензии.
        /// </summary>
        public Guid LicenseType { get; set; }

        /// <summary>
        /// Дата активации лицензии.
        /// </summary>
        public DateTime ActivationDate { get; private set; }

        /// <summary>
        /// Дата истечения лицензии.
        /// </summary>
        public DateTime ExpirationDate { get; private set; }

        /// <summary>
        /// Конфигурация лицензии.
        /// </summary>
        public ILicenseConfiguration Configuration { get; set; }

        /// <summary>
        /// Конфигурация привязки лицензии.
        /// </summary>
        public ILicenseBindingConfiguration BindingConfiguration { get; set; }

        /// <summary>
        /// Инициализирует новый экземпляр типа <see cref="LicenseViewModel"/>.
        /// </summary>
        /// <param name="licenseDto">Лицензия.</param>
        public LicenseViewModel(LicenseDto licenseDto)
        {
            // licenseDto must not be null: its first member access throws NullReferenceException.
            LicenseId = licenseDto.LicenseId;
            CompanyId = licenseDto.CompanyId;
            BindingId = licenseDto.BindingId;
            BindingVersion = licenseDto.BindingVersion;
            // The license status and the binding status each get their own view model, so each has
            // its own text and colour from the same mapping.
            LicenseStatus = new LicenseStatusViewModel(licenseDto.LicenseStatus);
            BindingStatus = new LicenseStatusViewModel(licenseDto.BindingStatus);
            ActivationDate = licenseDto.ActivationDate;
            ExpirationDate = licenseDto.ExpirationDate;
            // The configuration objects are assigned by reference, so changes made through this
            // view model show up wherever the same instance is held.
            Configuration = licenseDto.Configuration;
            BindingConfiguration = licenseDto.BindingConfiguration;
            // LicenseType, Configuration and BindingConfiguration keep public setters, so they can
            // be replaced after construction; the other members are fixed once set here.
            LicenseType = licenseDto.LicenseType;
        }
    }
}
