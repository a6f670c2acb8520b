/*
 * Wraps a report template record for display, copying its name and description into notifying
 * properties and tracking a selection flag that list views bind to.
 */
using Scout.Infrastructure.Client;
using Scout.Plugins.Core.Reports.Templates;

namespace Scout.Plugins.Core.Client.Manager.Reports
{
    public class ReportTemplateViewModel : ViewModelBase

    {

        private string _description;

        private string _reportName;

        private bool _isSelected;
        /// <summary>
        /// The wrapped record; Update replaces it, so it may differ from the one passed to the
        /// constructor.
        /// </summary>
        public ReportTemplateDto OriginalObject { get; private set; }

        public string Description
        {
            get => _description;
            set
            {
                if (_description == value)
                {
                    return;
                }

                _description = value;
                RaisePropertyChanged(nameof(Description));
            }
        }

        public string ReportName
        {
            get => _reportName;
            set
            {
                if (_reportName == value)
                {
                    return;
                }

                _reportName = value;
                RaisePropertyChanged(nameof(ReportName));
            }
        }

        public bool IsSelected
        {

            get => _isSelected;

            set
            {

                // An unchanged value raises no PropertyChanged, so listeners such as the selection
                // step recompute only on real changes.
                if (_isSelected == value)
                {

                    return;

                }

                _isSelected = value;

                RaisePropertyChanged(nameof(IsSelected));

            }

        }

        public ReportTemplateViewModel(ReportTemplateDto reportTemplateDto)
        {
            OriginalObject = reportTemplateDto;
            Update(OriginalObject);
        }

        public void Update(ReportTemplateDto originalObject)
        {
            // originalObject must be non-null, since its Name and Description are read next; each
            // setter notifies only if the value changed.
            OriginalObject = originalObject;

            ReportName = originalObject.Name;
            Description = originalObject.Description;
        }
    }
}
