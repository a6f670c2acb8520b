/*
 * Reply to a recalculation request, holding only a Count value.
 */
namespace Scout.Plugins.Core.Client.Manager.Units.RecalculationWizards.Contracts
{
    public class RecalculationResponse
    {
        public int Count { get; set; }
    }
}
