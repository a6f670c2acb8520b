/*
 * Chooses how each mail template row is drawn: items that are not MailContentTemplateViewModel get
 * null, default templates get IsDefault and all others get IsNotDefault.
 */
using System.Windows;
using System.Windows.Controls;

namespace Scout.Explorer.Modules.Reports.ReportScheduler.Wizard
{
    public class MailContentTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is MailContentTemplateViewModel == false) return null;
            var templateViewModel = (MailContentTemplateViewModel)item;
            if (!templateViewModel.IsDefault)
                return IsNotDefault;
            return IsDefault; 
        }


        public DataTemplate IsDefault { get; set; }

        public DataTemplate IsNotDefault { get; set; }

    }
}
