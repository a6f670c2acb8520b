namespace Scout.Plugins.Core.Client.Reports
{
    /// <summary>
    /// Редактор возможных колонок для отчета
    /// </summary>
    public interface IReportColumnEditor
    {
        /// <summary>
        /// Название столбца
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Отмечен
        /// </summary>
        bool IsChecked { get; set; }

        /// <summary>
        /// Доступен для редактирования
        /// </summary>
        bool IsEnabled { get; set; }

        /// <summary>
        /// Видимость в таблице
        /// </summary>
        bool IsVisible { get; set; }
    }
}
