/*
 * View model for one checkable atlas file entry, holding its file name, a display name derived
 * from it, and a checked flag that notifies bindings on every set.
 */
using Scout.Infrastructure.Client;

namespace Scout.Explorer.Maps.CityGuideMap.Settings.Items.Atlas
{
    public class AtlasItemViewModel : ViewModelBase
    {
        #region Public properties

        bool _isChecked;
        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                _isChecked = value;
                RaisePropertyChanged("IsChecked");
            }
        }

        public string FileName { get; set; }

        public string DisplayName { get; set; }
        #endregion

        #region Constructor

        public AtlasItemViewModel() { }

        public AtlasItemViewModel(string fileName, bool isChecked = false)
        {
            FileName = fileName;
            IsChecked = isChecked;
            // The display name is computed once, here; later FileName changes do not refresh it.
            DisplayName = CityGuidItemsHelper.GetMapName(FileName);
        }
        #endregion
    }
}
