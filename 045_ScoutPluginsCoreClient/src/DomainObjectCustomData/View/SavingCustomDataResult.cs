/*
 * Carries the error text from saving custom data, if any.
 */
namespace Scout.Plugins.Core.Client.DomainObjectCustomData.View
{
    public class SavingCustomDataResult
    {
        public string Error { get; set; }
    }
}
