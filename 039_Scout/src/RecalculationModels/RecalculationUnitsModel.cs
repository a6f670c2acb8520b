using Scout.Plugins.Core.Client.Manager.Units.EditManyWizard;

namespace RecalculationModels
{
    /// <summary>
    /// Units page of the recalculation wizard: the owned units offered, ticked from the tab's
    /// selection; the ticked unit ids go back into the model for the finish page's request.
    /// </summary>
    internal sealed class RecalculationUnitsModel : UnitsPageViewModel
    {
        public RecalculationUnitsModel(UnitScopeModel model)
            : base(() => model.Units, model.GetSelectedUnitIds, model.SetSelectedUnitIds)
        {
        }
    }
}
