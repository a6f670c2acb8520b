using Scout.Infrastructure.Client;
using Scout.Plugins.Core.Client.Manager.Properties;

namespace Scout.Plugins.Core.Client.Manager.Licensing.Models
{
    /// <summary>
    /// Модель-представления диалога просмотра.
    /// </summary>
    public class ViewLicenseViewModel : ViewModelBase
    {
        /// <summary>
        /// Текст сообщения.
        /// </summary>
        public string ViewLicenseText { get; set; }

        /// <summary>
        /// Инициализация нового экземпляра класса <see cref="ViewLicenseViewModel"/>
        /// </summary>
        /// <param name="isUniversal">Универсальная лицензия?</param>
        public ViewLicenseViewModel(bool isUniversal)
        {
            // The text is chosen once, when the object is built; assigning ViewLicenseText later
            // does not go through the isUniversal choice.
            ViewLicenseText = isUniversal ? Resources.LicenseTable_Universal : Resources.LicenseTable_NotUniversal;
        }
    }
}
