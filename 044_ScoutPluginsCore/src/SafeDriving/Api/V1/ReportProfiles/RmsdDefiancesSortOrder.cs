namespace Scout.Plugins.Core.SafeDriving.Api.V1.ReportProfiles
{
    /// <summary>
    /// Описывает поля и порядок сортировки событий отклонений для отчёта по рейсам
    /// </summary>
    public enum RmsdDefiancesSortOrder : byte
    {
        /// <summary>
        /// Тип сортировки не определён
        /// </summary>
        Unknown,

        /// <summary>
        /// Дата возникновения (По возрастанию)
        /// </summary>
        DateTimeAscending,

        /// <summary>
        /// Величина отклонения (От старших к младшим)
        /// </summary>
        DeviationAmountDescending
    }
}
