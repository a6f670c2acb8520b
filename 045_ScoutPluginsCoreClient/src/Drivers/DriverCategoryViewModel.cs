/*
 * Pairs a driver category enum value with a checked flag for a selectable list; the category is
 * fixed at construction while IsChecked can change and notifies bindings.
 */
using System;
using Scout.Infrastructure.Client;
using Scout.Plugins.Core.Drivers;

namespace Scout.Plugins.Core.Client.Drivers
{
    public class DriverCategoryViewModel : ViewModelBase
    {
        private readonly DriverCategory _category;
        private bool _isChecked;

        public DriverCategoryViewModel(DriverCategory category, bool isChecked = false)
        {
            this._category = category;
            this._isChecked = isChecked;
        }

        public DriverCategory Category
        {
            get { return this._category; }
        }

        public string Name
        {
            // The name comes from Enum.GetName, so a numeric value with no defined enum member
            // yields null.
            get { return Enum.GetName(typeof(DriverCategory), this._category); }
        }

        public bool IsChecked
        {
            get { return this._isChecked; }
            set
            {
                if(this._isChecked == value)
                    return;
                this._isChecked = value;
                this.RaisePropertyChanged("IsChecked");
            }
        }
    }
}
