/*
 * Chooses the WPF data template for a report template item: IsDefault when its IsQuickBuildDefault
 * flag is set, IsNotDefault otherwise.
 */
namespace Scout.Explorer.Modules.Reports.Controller
{
    using System.Windows;
    using System.Windows.Controls;

    using Scout.Explorer.Modules.Reports.Templates;

    public class ReportTemplateDataTemplateSelector : DataTemplateSelector
    {
        #region Methods

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var template = item as ReportTemplateViewModel;

            // Null, or an item of any other type, gets no template from this selector.
            if (template == null)
            {
                return null;
            }
            if (!template.IsQuickBuildDefault)
            {
                return this.IsNotDefault;
            }

            return this.IsDefault;
        }

        #endregion

        #region Public Properties

        public DataTemplate IsDefault { get; set; }

        public DataTemplate IsNotDefault { get; set; }

        #endregion
    }
}
