using System;
using Scout.Infrastructure.Client;

namespace Scout.Plugins.Core.Client.Manager.Statistics.ViewModels
{
    /// <summary>
    /// Selectable filter entry for the statistics page. It starts enabled and unselected.
    /// </summary>
    public class FilterViewModel : ViewModelBase
    {
        /// <summary>the field maps to the property :<see cref = "Name" />. </summary>
        private readonly string name;
        /// <summary>the field maps to the property :<see cref = "FilterType" />. </summary>
        private readonly FilterType filterType;
        /// <summary>the field maps to the property :<see cref = "IsSelected" />. </summary>
        private bool isSelected;
        /// <summary>the field maps to the property :<see cref = "IsEnabled" />. </summary>
        private bool isEnabled = true;
        public FilterViewModel(string name, FilterType filterType)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }
            this.name = name;
            this.filterType = filterType;
        }
        public string Name => name;
        public FilterType FilterType => filterType;
        public bool IsSelected
        {
            get { return isSelected; }
            // Raises the notification on every assignment, even when the value is unchanged.
            set { isSelected = value; RaisePropertyChanged("IsSelected"); }
        }
        /// <summary><value>true</value> to enable the field, <value>false</value> to disable it.</summary>
        public bool IsEnabled
        {
            get { return isEnabled; }
            set
            {
                // Skips the notification when the value is unchanged, so bindings only refresh on
                // a real change.
                if (isEnabled == value)
                {
                    return;
                }
                isEnabled = value;
                RaisePropertyChanged("IsEnabled");
            }
        }
    }
}
