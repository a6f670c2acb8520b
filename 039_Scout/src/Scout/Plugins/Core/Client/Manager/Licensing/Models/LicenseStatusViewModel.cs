/*
 * Turns a license or binding status identifier into a display name from resources and a color,
 * both set once during construction. The constructor stores the identifier and calls
 * GetStatusName, which also assigns StatusColor, so the text and the color always come from the
 * same branch. Any identifier other than the three known statuses gets the unknown text and white.
 */
using Scout.Infrastructure.Client;
using Scout.Infrastructure.Client.Converters;
using ColorConverter = Scout.Infrastructure.Client.Converters.ColorConverter;
using Scout.Licensing.Infrastructure;
using Scout.Plugins.Core.Client.Manager.Properties;
using System;
using System.Windows.Media;

namespace Scout.Plugins.Core.Client.Manager.Licensing.Models
{
    /// <summary>
    /// Модель-представление статуса лицензии.
    /// </summary>
    public class LicenseStatusViewModel : ViewModelBase
    {
        /// <summary>
        /// Built once from packed integer values through the infrastructure converter and shared by
        /// every instance.
        /// </summary>
        private static readonly Color EnabledColor = ColorConverter.IntToColor(1355846399);

        private static readonly Color UnknownColor = Colors.White;

        private static readonly Color DisabledColor = ColorConverter.IntToColor(65535);

        private static readonly Color RemovedColor = Colors.LightGray;

        /// <summary>
        /// Идентификатор статуса.
        /// </summary>
        public Guid StatusId { get; private set; }

        /// <summary>
        /// Название статуса.
        /// </summary>
        public string StatusText { get; private set; }

        /// <summary>
        /// Цвет статуса.
        /// </summary>
        public Color StatusColor { get; private set; }

        /// <summary>
        /// Инициализирует новый экземпляр типа <see cref="LicenseStatusViewModel"/>.
        /// </summary>
        /// <param name="licenseStatusId">Идентификатор статуса.</param>
        public LicenseStatusViewModel(Guid licenseStatusId)
        {
            StatusId = licenseStatusId;
            // StatusColor is not assigned here but inside GetStatusName, so skipping this call
            // would leave the color at its default value.
            StatusText = GetStatusName(licenseStatusId);
        }

        /// <summary>
        /// Вернуть название статуса.
        /// </summary>
        /// <param name="licenseStatusId">Идентификатор статуса.</param>
        /// <returns>Название статуса.</returns>
        private string GetStatusName(Guid licenseStatusId)
        {
            // The checks run in the order Disabled, Enabled, Removed, and each branch sets the
            // color before it returns the text.
            if (licenseStatusId == LicensingStatusId.Disabled)
            {
                StatusColor = DisabledColor;
                
                return Resources.LicenseStatus_Disabled;
            }

            if (licenseStatusId == LicensingStatusId.Enabled)
            {
                StatusColor = EnabledColor;

                return Resources.LicenseStatus_Enabled;
            }

            if (licenseStatusId == LicensingStatusId.Removed)
            {
                StatusColor = RemovedColor;

                return Resources.LicenseStatus_Removed;
            }

            // Fallback for any unrecognised identifier.
            StatusColor = UnknownColor;

            return Resources.LicenseStatus_Unknown;
        }
    }
}
