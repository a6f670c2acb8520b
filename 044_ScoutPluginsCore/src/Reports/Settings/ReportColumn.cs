/*
 * Describes one report column by its name, display title and visibility, all marked as data
 * members for data contract serialization. Name has a private setter, so code outside the class
 * fixes it through the constructor.
 */
using System.Runtime.Serialization;

namespace Scout.Plugins.Core.Reports.Settings
{
    [DataContract]
    public class ReportColumn
    {
        public ReportColumn() 
        {
        }

        public ReportColumn(string name, string title, bool isVisible)
        {
            Name = name;
            Title = title;
            IsVisible = isVisible;
        }

        [DataMember]
        public string Name
        {
            get;
            private set;
        }

        [DataMember]
        public bool IsVisible
        {
            get;
            set;
        }

        [DataMember]
        public string Title
        {
            get;
            set;
        }

        /// <summary>
        /// Copies all three values into a new column. The initializer can set the private Name
        /// setter because it runs inside the class.
        /// </summary>
        public ReportColumn Clone()
        {
            return new ReportColumn
            {
                Name = Name,
                Title = Title,
                IsVisible = IsVisible
            };
        }
    }
}
