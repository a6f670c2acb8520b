/*
 * Describes one unit visibility choice: its type, label, and normal and selected images. These
 * setters only store values and raise no change notification, so later changes are not announced
 * through them.
 */
using Scout.Infrastructure.Client;
using System.Windows.Media;

namespace Scout.Explorer.Modules.OnlineData
{
    public class UnitsVisibilityViewModel : ViewModelBase
    {
        private UnitVisibilityType _visibilityType;
        private ImageSource _imageSource;
        private string _text;
        private ImageSource _selectedImageSource;

        public UnitVisibilityType UnitVisibilityType
        {
            get { return _visibilityType; }
            set { _visibilityType = value; }
        }

        public ImageSource ImageSource
        {
            get { return _imageSource; }
            set { _imageSource = value; }
        }

        public string Text
        {
            get { return _text; }
            set { _text = value; }
        }

        public ImageSource SelectedImageSource
        {
            get { return _selectedImageSource; }
            set { _selectedImageSource = value; }
        }

    }



}
