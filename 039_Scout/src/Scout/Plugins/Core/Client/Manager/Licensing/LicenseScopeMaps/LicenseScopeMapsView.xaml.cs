using ScopeMapsDialogs;
using Scout.Infrastructure.Client.Controls;
using Scout.Infrastructure.Client.Dialog;
using Scout.Plugins.Core.Client.Manager.Properties;

namespace Scout.Plugins.Core.Client.Manager.Licensing.LicenseScopeMaps
{
    /// <summary>
    /// Представление диалога назначения областей видимости лицензии.
    /// </summary>
    public partial class LicenseScopeMapsView : IDialogView
    {
        /// <summary>
        /// Настройки отображения представления.
        /// </summary>
        private readonly DialogViewSetttings viewSettings;

        /// <summary>
        /// Инициализация нового экземпляра класса <see cref="LicenseScopeMapsView"/>.
        /// </summary>
        public LicenseScopeMapsView()
        {
            // InitializeComponent must run first so that the XAML content exists before the view
            // is used.
            InitializeComponent();

            // The settings object is created once and ViewSettings returns this same instance, so
            // changes to its fields affect the view for as long as it lives.
            viewSettings = new DialogViewSetttings
            {
                IsScoutLineVisible = false,
                ContentSidePadding = 14,
                ContentTopPadding = 14,
                ButtonsPadding = 14
            };
        }

        /// <summary>
        /// Модель-представления диалога.
        /// </summary>
        internal ScopeMapsDialogViewModel Model
        {
            // If DataContext is not a ScopeMapsDialogViewModel, this returns null.
            get { return DataContext as ScopeMapsDialogViewModel; }
            set { DataContext = value; }
        }

        /// <summary>
        /// Настройки отображения диалога.
        /// </summary>
        public DialogViewSetttings ViewSettings
        {
            get { return viewSettings; }
        }
    }
}
