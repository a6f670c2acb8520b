using Scout.Infrastructure.Client.Commands;
using System.Windows.Media;

namespace Scout.Infrastructure.Client.Explorer.OnlineDataExtension
{
    /// <summary>
    /// Описатель кнопки расширения
    /// </summary>
    public class OnlineDataButtonDescriptor
    {
        /// <summary>
        /// Values are stored without validation; a null command or icon is kept as is.
        /// </summary>
        public OnlineDataButtonDescriptor(string tooltipText, DelegateCommand<OnlineDataButtonContext> command, ImageSource icon)
        {
            TooltipText = tooltipText;
            Command = command;
            Icon = icon;
        }
        /// <summary>
        /// Подсказка при наведении на кнопку
        /// </summary>
        public string TooltipText { get; private set; }
        
        /// <summary>
        /// Команда, которая зарегистрирована по нажатию на кнопку
        /// </summary>
        public DelegateCommand<OnlineDataButtonContext> Command { get; private set; }

        /// <summary>
        /// Иконка, которая будет отображаться на кнопке
        /// </summary>
        public ImageSource Icon { get; private set; }
    }
}
