/*
 * Wraps a map item for display and editing. For an atlas item, FileName shows all of its file
 * names joined into one string. Name edits raise change notification and set IsChanged; FileName
 * edits write to the item without notifying.
 */
using System.Linq;
using Scout.Explorer.Maps.CityGuideMap.Model;
using Scout.Infrastructure.Client;

namespace Scout.Explorer.Maps.CityGuideMap.Settings.Items
{
    public class CityGuideMapItemViewModel : ViewModelBase
    {
        private readonly CityGuideMapItem _item;

        public CityGuideMapItem CityGuideMapItem
        {
            get
            {
                return _item;
            }
        }

        public CityGuideMapItemViewModel(CityGuideMapItem item)
        {
            _item = item;
        }

        public string FileName
        {
            get
            {
                if (_item is CityGuideMapAtlasItem)
                {
                    // Each name is followed by ";\n\r", so {A, B} gives "A;\n\rB;\n\r", and an
                    // empty set gives "".
                    return ((CityGuideMapAtlasItem)_item).FileNames.Aggregate("", (current, name) => current + name + ";\n\r");
                }

                return _item.FileName;
            }

            set
            {
                // The setter always writes the item's own FileName, even for an atlas whose getter
                // shows the joined names.
                _item.FileName = value;
            }
        }

        public string Name
        {
            get { return _item.Name; }
            set
            {
                _item.Name = value;
                RaisePropertyChanged("Name");
                IsChanged = true;
            }
        }

        public bool IsAvailable
        {
            get
            {
                if (_item is CityGuideMapAtlasItem)
                {
                    return _item.IsAvailable;
                }

                return _item.IsAvailable;
            }

        }

       
    }
 

   
}
