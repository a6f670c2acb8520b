/*
 * Carries one column's name, title and visibility, all set once in the constructor. Unlike
 * ReportColumn, it has no serialization attributes and no public setters.
 */
namespace Scout.Plugins.Core.Reports.Settings
{
    public class ReportColumnDto
    {
        public string Name
        {
            get;
            private set;
        }

        public bool IsVisible
        {
            get;
            private set;
        }

        public string Title
        {
            get;
            private set;
        }

        public ReportColumnDto(string name, string title, bool isVisible)
        {
            Name = name;
            Title = title;
            IsVisible = isVisible;
        }
    }
}
