/*
 * Bindable view model for one report culture option: a display name, a flag image and the
 * CultureInfo it stands for. Each setter stores the value and raises PropertyChanged with the
 * property's name so bound views refresh. No setter compares values, so assigning an equal value
 * still raises the event.
 */
namespace Scout.Explorer.Modules.Reports.Controller.Wizard
{
    using System.Globalization;
    using System.Windows.Media;

    using Scout.Infrastructure.Client;

    public class ReportCultureViewModel : ViewModelBase
    {
        #region Fields

        private string name;

        private ImageSource flagImage;

        private CultureInfo cultureInfo;

        #endregion

        #region Public Properties

        public string Name
        {
            get
            {
                return this.name;
            }

            set
            {
                this.name = value;
                // The string must match the property name exactly, or bindings to Name miss the
                // change.
                this.RaisePropertyChanged("Name");
            }
        }

        public ImageSource FlagImage
        {
            get
            {
                return this.flagImage;
            }

            set
            {
                this.flagImage = value;
                this.RaisePropertyChanged("FlagImage");

            }
        }

        public CultureInfo CultureInfo
        {
            get
            {
                return this.cultureInfo;
            }

            set
            {
                this.cultureInfo = value;
                this.RaisePropertyChanged("CultureInfo");
            }
        }

        #endregion
    }
}
