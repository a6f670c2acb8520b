namespace Scout.Plugins.Core.Reports.Scheduling
{

	/// <summary>
	/// Лёгкая информация о колонке-шаблона, по которой строится запросы на получение моделей и моделей-полей отчёта
	/// </summary>
	public sealed class ScheduledReportColumnData
	{
		/// <summary>
		/// Holds only the column name, visibility flag and title needed to describe a template
		/// column.
		/// </summary>
		public ScheduledReportColumnData(string name, bool isVisible, string title)
		{
			Name = name;
			IsVisible = isVisible;
			Title = title;
		}

		public string Name { get; private set; }
		public bool IsVisible { get; private set; }
		public string Title { get; private set; }
	}
}
