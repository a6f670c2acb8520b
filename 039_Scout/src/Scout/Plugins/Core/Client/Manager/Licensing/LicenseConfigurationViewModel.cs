/*
 * Shared view model for the license configuration views, holding one license preview; setting it
 * through the property raises a change notification, while the constructor sets it silently.
 */
using Scout.Infrastructure.Client;
using Scout.CoreLicenses.Infrastructure.ExtensionsLicense;

namespace Scout.Plugins.Core.Client.Manager.Licensing
{
    public class LicenseConfigurationViewModel : ViewModelBase
    {
        private Models.ILicensePreview licensePreview;

        public Models.ILicensePreview LicensePreview
        {
            get { return licensePreview; }
            set
            {
                licensePreview = value;
                RaisePropertyChanged("LicensePreview");
            }
        }

        #region Constructor

        public LicenseConfigurationViewModel(Models.ILicensePreview licensePreview)
        {
            this.licensePreview = licensePreview;
        }

        #endregion
    }
}
