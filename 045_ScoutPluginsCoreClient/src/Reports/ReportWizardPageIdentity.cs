/*
 * Report wizard page identifiers stored as bytes, numbered 0 to 2 in declaration order.
 */
namespace Scout.Plugins.Core.Client.Reports
{
    public enum ReportWizardPageIdentity : byte
    {
        ReportSelectionPage,
        UnitSelectionPage,
        SettingsPage
    }
}
