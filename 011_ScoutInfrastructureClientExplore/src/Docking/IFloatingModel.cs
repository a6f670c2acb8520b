namespace Scout.Infrastructure.Client.Explorer.Docking
{
    /// <summary>
    /// Интерфейс для установки желаемых параметров окна (FloatingWindow).
    /// </summary>
    public interface IFloatingModel
    {
        /// <summary>
        /// Желаемая ширина окна
        /// </summary>
        double FloatingWidth { get; set; }
        /// <summary>
        /// Желаемая высота окна
        /// </summary>
        double FloatingHeight { get; set; }
        /// <summary>
        /// Желаемая позиция окна на экране
        /// </summary>
        double FloatingTop { get; set; }
        /// <summary>
        /// Желаемая позиция окна на экране
        /// </summary>
        double FloatingLeft { get; set; }
        /// <summary>
        /// Разрешение расширять окно
        /// </summary>
        bool CanResize { get; set; }
    }
}
